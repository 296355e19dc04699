// Stand-in for TextMeshPro's TMP_ColorGradient: an asset holding the four corner colours of a text gradient.
using UnityEngine;

namespace TMPro
{
    public class TMP_ColorGradient : ScriptableObject
    {
        public Color topLeft = Color.white, topRight = Color.white, bottomLeft = Color.white, bottomRight = Color.white;
    }
}
