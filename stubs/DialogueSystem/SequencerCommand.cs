// Stand-in for the PixelCrushers Dialogue System: a sequencer command, a component added for `Name(params)` in an entry's Sequence, that runs until it calls Stop().
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    public abstract class SequencerCommand : MonoBehaviour
    {
        string[] _parameters = new string[0];

        internal bool IsPlaying { get; private set; } = true;

        internal void Initialize(string[] parameters) { _parameters = parameters; }

        public string GetParameter(int i, string defaultValue = null)
        {
            return i >= 0 && i < _parameters.Length ? _parameters[i] : defaultValue;
        }

        protected void Stop()
        {
            IsPlaying = false;
            Destroy(this);
        }
    }
}
