// Stand-in for HighlightingSystem's Highlighter: keeps the occluder and flashing settings (nothing is drawn here).
using UnityEngine;

namespace HighlightingSystem
{
    public class Highlighter : MonoBehaviour
    {
        public bool occluder { get; private set; }
        public bool flashing { get; private set; }
        public Color flashingColor1 { get; private set; }
        public Color flashingColor2 { get; private set; }
        public float flashingFrequency { get; private set; }

        public void OccluderOn() => occluder = true;
        public void OccluderOff() => occluder = false;

        public void FlashingOn(Color color1, Color color2, float freq)
        {
            flashing = true;
            flashingColor1 = color1;
            flashingColor2 = color2;
            flashingFrequency = freq;
        }

        public void FlashingOff() => flashing = false;
    }
}
