// Stand-in for HighlightingSystem: the Highlighter holds the highlight state it is given; nothing is drawn.
using UnityEngine;

namespace HighlightingSystem
{
    public class Highlighter : MonoBehaviour
    {
        bool _constant, _flashing;
        Color _constantColor, _flashColor1, _flashColor2;
        float _flashFrequency;

        public void ConstantOnImmediate(Color color)
        {
            _constant = true;
            _constantColor = color;
        }

        public void ConstantOffImmediate() { _constant = false; }

        public void FlashingOn(Color color1, Color color2, float freq)
        {
            _flashing = true;
            _flashColor1 = color1;
            _flashColor2 = color2;
            _flashFrequency = freq;
        }

        public void FlashingOff() { _flashing = false; }
    }
}
