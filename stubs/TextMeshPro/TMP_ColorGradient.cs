// Stand-in for TextMeshPro's TMP_ColorGradient: the gradient asset the game's text options name; its colours are not read.
using UnityEngine;

namespace TMPro
{
    public class TMP_ColorGradient : ScriptableObject { }
}
