/*
 * Yield instruction that holds a coroutine back for a set number of frames.
 */
using UnityEngine;

namespace CydaRex
{
    public class WaitForFrames : CustomYieldInstruction
    {
        public WaitForFrames(int nbFrames = 1)
        {
            _nbFrames = nbFrames;
        }
        public override bool keepWaiting
        {
            get
            {
                // Post-decrement: with 1, the first poll returns true and the next false; zero or
                // less never waits.
                return _nbFrames-- > 0;
            }
        }

        private int _nbFrames;
    }
}
