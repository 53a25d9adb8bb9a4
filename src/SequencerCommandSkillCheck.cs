/*
 * A Dialogue System sequencer command that settles a skill check and keeps the sequence open for
 * two seconds. Parameter 0 names the skill. If parameter 1 is empty, a random roll is compared
 * with a fixed threshold for persuasion or intimidation; otherwise parameter 1 alone decides the
 * result. The result goes into the Lua variable TestBool and is shown as an alert, then a
 * coroutine stops the command.
 */
using UnityEngine;
using System.Collections;

namespace PixelCrushers.DialogueSystem.SequencerCommands {

    /// <summary>
    /// Trigger a skill check
    /// </summary>
    public class SequencerCommandSkillCheck : SequencerCommand 
    {
        public void Start() 
        {
            //Take parameter and trigger the skill check proper
            string check = GetParameter(0);
            bool isSuccess = false;
            if(string.IsNullOrEmpty(GetParameter(1)))
            {
                //Logic "hardcoding"
                int persuasionSuccessThreshold = 50;

                int intimidationSuccessThreshold = 5;
                // With int arguments Random.Range returns 0 to 99, so roll <= 50 succeeds for 51
                // of 100 values and roll <= 5 for 6 of 100.
                float roll = Random.Range(0, 100);
                int debug_PercMax = 0;

                if(string.Equals(check, "persuasion"))
                {
                    isSuccess = (roll <= persuasionSuccessThreshold);
                    debug_PercMax = persuasionSuccessThreshold;
                }
                else if(string.Equals(check, "intimidation"))
                {
                    isSuccess = (roll <= intimidationSuccessThreshold);
                    debug_PercMax = intimidationSuccessThreshold;
                }
                else
                {
                    //Wrong skillcheck usage managing
                    Debug.LogWarning("Unrecognized skill: " + check);
                    Debug.LogWarning("Ref: intimidation");
                    // For an unknown skill, isSuccess stays false and debug_PercMax stays 0 in the
                    // log below.
                    Stop();
                }

                Debug.Log("Checking skill: " + check + ", need at least " + debug_PercMax + "%, success=" + isSuccess);
            }
            else
            {
                // Only the exact string "1" counts as success; "0", "true" or any other text is a
                // failure.
                isSuccess = GetParameter(1, null) == "1";
                Debug.Log("success override =" + isSuccess);
            }

            // Stores the result in the Dialogue System's Lua variables, where later dialogue
            // entries can read it.
            DialogueLua.SetVariable("TestBool", isSuccess);

            //Custom logic for displaying result
            DialogueManager.ShowAlert(isSuccess ? "Success" : "Fail");

            //Must keep sequence open while computing the "answer"
            StartCoroutine(SkillCheckDisplay());
        }

        IEnumerator SkillCheckDisplay()
        {
            // Stop only runs after this two-second wait, so the sequence stays open while the
            // alert shows.
            yield return new WaitForSeconds(2f);
            Debug.Log("SkillCheckDisplay finished");
            Stop();
            yield break;
        }

        public void Update() 
        {
        }

        public void OnDestroy() 
        {
        }

    }

}
