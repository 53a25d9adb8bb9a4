/*
 * Exposes a public PlaySound method that starts the referenced AudioSource and does nothing when
 * no source is assigned, so it can be called safely from event callbacks.
 */
using UnityEngine;

public class ActionPlaySound : TPBehavior
{
    // Refs
    public AudioSource Sound;

    // Debug
    public ActionPlaySoundDebug CustomDebug;
    [System.Serializable]
    public class ActionPlaySoundDebug
    {
    }
    

    // METHODS
    // --------------------------------------------------
    #region Methods

    // play sound
    public void PlaySound()
    {
        if (Sound != null)
        {
            Sound.Play();
        }
    }

    #endregion

    // DEBUG
    // --------------------------------------------------
    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
}
