/*
 * Exposes an Inspector-assigned TextMeshPro label read-only and resets the object's rotation and
 * uniform scale to stored values.
 */
using UnityEngine;
using TMPro;

public class CombatText : MonoBehaviour
{
    [Header("Data")]
    [SerializeField] TextMeshPro _text;

    [Header("Text Data")]
    [SerializeField] float _scale = 1;
    [SerializeField] Vector3 _startRotation = Vector3.zero;

    public TextMeshPro Text => _text;
    public float Scale => _scale;
    public Vector3 StartLocalRotation => _startRotation;
    public void ResetTextValues()
    {
        // Sets world-space euler angles, so a rotated parent does not change the resulting world
        // rotation.
        transform.eulerAngles = _startRotation;
        transform.localScale = Vector3.one * _scale;
    }
}
