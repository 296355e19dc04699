/*
 * Hover feedback for a head button. On pointer enter it shows a random sprite from the selected
 * set and tweens the holder up. On exit it restores the normal sprite and scale. IsHovering ties
 * the two, so an exit only undoes an enter that passed the interactable check.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BoschHeadVisuals : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [Header("Sprite Data")]
    [SerializeField]
    private Sprite _normalSprite = default;
    [SerializeField]
    private Sprite[] _selectedSprites = default;

    [Header("References")]
    [SerializeField]
    private Image _headImage = default;
    [SerializeField]
    private Transform _scaleHolder = default;
    [SerializeField]
    private Button _boschButton = default;

    [Header("Bosch Tween Data")]
    [SerializeField]
    private float _scaleUp = 1.2f;
    [SerializeField]
    private float _scaleDown = 1.0f;
    [SerializeField]
    private float _scaleTime = 0.2f;

    private bool IsHovering { get; set; }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (_boschButton.interactable == false)
            return;

        // The integer Random.Range excludes the upper bound, so the index stays inside the array.
        // The array needs at least one sprite.
        var rnd = Random.Range(0, _selectedSprites.Length);

        _headImage.sprite = _selectedSprites[rnd];
        IsHovering = true;
        _scaleHolder.DOScale(Vector3.one * _scaleUp, _scaleTime);
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        if (IsHovering == false)
            return;

        _headImage.sprite = _normalSprite;
        IsHovering = false;
        _scaleHolder.DOScale(Vector3.one * _scaleDown, _scaleTime);
    }
}
