// Stand-in for TextMeshPro's TMP_Text, TextMeshProUGUI and TextMeshPro: a UI graphic that keeps its text and look; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string shownText = "";
        [SerializeField] protected TMP_ColorGradient gradient;

        public virtual string text { get => shownText; set => shownText = value ?? ""; }
        public TMP_ColorGradient colorGradientPreset { get => gradient; set => gradient = value; }
    }

    /// <summary>TextMeshPro text on a UI canvas.</summary>
    public class TextMeshProUGUI : TMP_Text { }

    /// <summary>TextMeshPro text in the 3D world.</summary>
    public class TextMeshPro : TMP_Text { }
}
