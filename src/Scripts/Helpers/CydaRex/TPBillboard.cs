using UnityEngine;

public class TPBillboard : MonoBehaviour
{
    #region PROPERTIES
    #endregion

    #region VARIABLES (PUBLIC)
    public Camera CameraToLookAt;
    #endregion

    #region METHODS
    #region METHODS (BUILTIN)
    void Start ()
    {
        if (CameraToLookAt == null) {
            // Falls back to the camera tagged MainCamera.
            CameraToLookAt = Camera.main;
        }
    }
    
    void Update ()
    {
        // Turns the forward axis toward the camera every frame.
        transform.LookAt(CameraToLookAt.transform);
    }
    #endregion

    #region METHODS (PUBLIC)
    /// <summary>
    /// Change the Camera for all TPBillboard in the scene
    /// </summary>
    /// <param name="newCam">The new Camera to look at</param>
    public static void SetCamForAllTPBillboards(Camera newCam) {
        // Inactive billboards are not found and keep their previous camera.
        TPBillboard[] tpBillboards = FindObjectsOfType(typeof(TPBillboard)) as TPBillboard[];

        for (int i = 0; i < tpBillboards.Length; ++i ) {
            tpBillboards[i].CameraToLookAt = newCam;
        }
    }
    #endregion
    #endregion
}
