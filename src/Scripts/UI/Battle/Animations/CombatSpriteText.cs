/*
 * Exposes an Inspector-assigned sprite renderer and TextMeshPro label read-only, and resets the
 * object's rotation and uniform scale to stored values.
 */
using UnityEngine;
using TMPro;

public class CombatSpriteText : MonoBehaviour
{
    [Header("Data")]
    [SerializeField] SpriteRenderer _renderer;
    [SerializeField] TextMeshPro _text;

    [Header("Reset Data")]
    [SerializeField] float _scale = 1;
    [SerializeField] Vector3 _startRotation = Vector3.zero;

    public SpriteRenderer Renderer => _renderer;
    public TextMeshPro Text => _text;
    public float Scale => _scale;
    public Vector3 StartLocalRotation => _startRotation;
    public void ResetTextSpriteValues()
    {
        transform.eulerAngles = _startRotation;
        // Scale is applied on all three axes, so a value of 2 gives (2, 2, 2).
        transform.localScale = Vector3.one * _scale;
    }
}
