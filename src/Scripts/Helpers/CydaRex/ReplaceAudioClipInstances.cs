/*
 * Searches the active scene, from the inspector context menu, for AudioSource clips and
 * UIPlaySound audioClips equal to _clipToRemove. Analyse only logs each match, while Replace logs
 * it and swaps it for _clipToAdd. Both go through Execute, whose onlyLog flag selects the mode,
 * and two inspector flags choose which of the two component types are searched.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ReplaceAudioClipInstances : TPBehavior
{
    #region STRUCTS
    [System.Serializable]
    public class ReplaceAudioClipInstancesDebug {}
    #endregion

    #region VARIABLES (PRIVATE)
    [SerializeField]
    [Header("Replacement data")]
    private AudioClip _clipToRemove;
    [SerializeField]
    private AudioClip _clipToAdd;

    [Header("Targeted components")]
    [SerializeField]
    private bool _targetAudioClips = true;
    [SerializeField]
    private bool _targetUiPlaySounds = true;

    [Space(10)]
    public ReplaceAudioClipInstancesDebug DbgDataReplaceAudioClipInstances;
    #endregion

    #region METHODS
	[ContextMenu("Analyse")]
    public void Analyse() {
        Debug.Log("--- Analysis ---");

        // Passing true makes Execute log matches without changing them and skip the _clipToAdd
        // check.
        Execute(true);

        Debug.Log("--- Finished Analysis ---");
    }

    [ContextMenu("Replace")]
    public void Replace() {
        Debug.Log("--- Replacement ---");

        if(_clipToAdd == null) {
            TPDebug.LogError("_clipToAdd can't be null. Aborting...", this);
            return;
        }

        Execute(false);

		// Clearing the replacement after use means a second Replace aborts until a new clip is
		// assigned.
		_clipToAdd = null;

        Debug.Log("--- Finished Replacing AudioClip Instances ---");
    }

    private void Execute(bool onlyLog) {
        if(_clipToRemove == null) {
            TPDebug.LogError("_clipToRemove can't be null. Aborting...", this);
            return;
        }
        // Replacement mode needs a clip to assign; logging mode does not.
        if(!onlyLog && _clipToAdd == null) {
            TPDebug.LogError("_clipToAdd can't be null. Aborting...", this);
            return;
        }

        // Only the active scene is searched; other additively loaded scenes are ignored.
        var rootGos = SceneManager.GetActiveScene().GetRootGameObjects();
        if(rootGos == null) {
            return;
        }

        foreach(var rootGo in rootGos) {
            if(rootGo == null) continue;

            // AudioSources
            if(_targetAudioClips) {
                // The true argument includes inactive children, so components on disabled objects
                // are also checked and changed.
                var audioSources = rootGo.GetComponentsInChildren<AudioSource>(true);
                if(audioSources == null) continue;
                foreach(var audioSource in audioSources) {
                    if(audioSource == null) continue;

                    // Compared by reference, so only sources using that exact clip asset are
                    // reported.
                    if(audioSource.clip == _clipToRemove) {
                        Debug.Log(string.Format("- AudioSource '{0}' in Root '{1}'", audioSource, rootGo), audioSource);
                        if(!onlyLog) {
                            audioSource.clip = _clipToAdd;
                        }
                    }
                }
            }

            // UIPlaySounds
            if(_targetUiPlaySounds) {
                var uiPlaySounds = rootGo.GetComponentsInChildren<UIPlaySound>(true);
                if(uiPlaySounds == null) continue;
                foreach(var uiPlaySound in uiPlaySounds) {
                    if(uiPlaySound == null) continue;

                    if(uiPlaySound.audioClip == _clipToRemove) {
                        // The component is passed as log context, so clicking the console entry
                        // selects it in the editor.
                        Debug.Log(string.Format("- UIPlaySound '{0}' in Root '{1}'", uiPlaySound, rootGo), uiPlaySound);
                        if(!onlyLog) {
                            uiPlaySound.audioClip = _clipToAdd;
                        }
                    }
                }
            }
        }
    }

    #region METHODS (OVERRIDE)
    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
    #endregion
    #endregion
}
