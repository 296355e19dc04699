/*
 * Drives a selectable portal card on the floor path. The portal layers drift in a loop, the
 * content icon shakes in a loop, and a looping color flash is tinted by card type. Hovering scales
 * the card and a click posts the selection notification. The drift and shake tweens are built once
 * by TryInitializeData, which Awake and SetData both call, so SetData works even before Awake.
 * SetData rebuilds the flash each time. Hide pauses the shared tweens and kills the flash, and
 * SetActivation pauses or resumes them along with the GameObject.
 */
using DG.Tweening;
using FMODUnity;
using Tools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class CardVisuals : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [Header("Data")]
    [SerializeField]
    private Button _holderButton = default;
    [SerializeField]
    private Image _portalContents = default;
    [SerializeField]
    private Transform _scaleHolder = default;

    [Header("Sound Data")]
    [SerializeField, EventRef]
    private string _hoverSound = string.Empty;

    [SerializeField]
    private Color _portalBossColor = Color.black;
    [SerializeField]
    private Color _portalEnemyColor = Color.black;
    [SerializeField]
    private Color _portalLootColor = Color.black;
    [SerializeField]
    private Color _portalNPCColor = Color.black;

    [Header("Portal Data")]
    [SerializeField]
    private RectTransform[] _portalLayersRTrans = default;
    [SerializeField]
    private Image[] _portalLayerImages = default;

    [Header("Scale Tween Data")]
    [SerializeField]
    private float _scaleUp = 1.2f;
    [SerializeField]
    private float _scaleDown = 1.0f;
    [SerializeField]
    private float _scaleTime = 0.2f;

    [Header("Move Tween Data")]
    [SerializeField]
    private float _portalMoveTime = 3f;
    [SerializeField]
    private float _contentShakeTime = 3f;
    [SerializeField]
    private float _contentShakeStength = 0.1f;
    [SerializeField]
    private int _contentShakeVibrato = 1;

    [SerializeField]
    private float _colorFadeTime = 0.6f;
    [SerializeField]
    private float _colorHSVPercentage = 0.9f;
    [SerializeField]
    private float _colorStartDelay = 1f;

    private IntegerReference _cardIDReference = default;

    private bool IsHovering { get; set; }
    private bool _dataInitialized = default;
    private Sequence _portalMoveSequence = default;
    private Sequence _portalFlashSequence = default;
    private Tween _contentScaleTween = default;
    /// <summary>
    /// Per-layer brightness factors taken from each layer image's authored red channel. They later
    /// scale the card color for each layer.
    /// </summary>
    private float[] _portalColorPercentages = default;

    private void Awake()
    {
        TryInitializeData();
    }
    private void TryInitializeData()
    {
        if (_dataInitialized)
            return;

        // These are read once, before any SetData recolors the images, so the factors come from
        // the authored colors. Layer images and factors are matched by index.
        _portalColorPercentages = new float[_portalLayerImages.Length];

        for (int i = 0; i < _portalColorPercentages.Length; i++)
            _portalColorPercentages[i] = _portalLayerImages[i].color.r;

        _portalMoveSequence = DOTween.Sequence();
        _portalMoveSequence.SetLoops(-1, LoopType.Yoyo);

        Vector2 finalPortalPos = Vector2.zero;

        for (int i = 0; i < _portalLayersRTrans.Length; i++)
        {
            // Each layer's target is x equal to its negated left offset, with y 0. For example,
            // offsetMin.x 20 gives a target x of -20. The Yoyo loop then swings it back and forth
            // forever.
            finalPortalPos.x = -_portalLayersRTrans[i].offsetMin.x;
            var tween = _portalLayersRTrans[i].DOAnchorPos(finalPortalPos, _portalMoveTime).SetEase(Ease.InOutSine);
            _portalMoveSequence.Join(tween);
        }

        // A random start delay of up to half the move time keeps separate cards from drifting in
        // step.
        _portalMoveSequence.SetDelay(Random.Range(0f, _portalMoveTime * 0.5f));
        // The 26f is the shake randomness in degrees, and a loop count of -1 repeats forever.
        _contentScaleTween = _portalContents.transform.DOShakeScale(_contentShakeTime, _contentShakeStength, _contentShakeVibrato, 26f).SetLoops(-1);

        _dataInitialized = true;
    }
    /// <summary>
    /// Maps each card type to one of four colors. Any type not listed falls back to the NPC color.
    /// </summary>
    private Color GetCardColor(CardType cardType)
    {
        return cardType switch
        {
            CardType.Boss => _portalBossColor,
            CardType.EnemyEasy => _portalEnemyColor,
            CardType.EnemyMedium => _portalEnemyColor,
            CardType.EnemyHard => _portalEnemyColor,
            CardType.EventShop => _portalLootColor,
            CardType.EventFools => _portalLootColor,
            CardType.EventPrize => _portalLootColor,
            CardType.EventMoneyChest => _portalLootColor,
            CardType.Quest => _portalNPCColor,
            CardType.EventFreeFool => _portalNPCColor,
            CardType.Flavour => _portalNPCColor,
            _ => _portalNPCColor,
        };
    }
    private void PrepareColorSequence(Color portalColor)
    {
        Color fullColor;

        // Set the color for each layer dependant on the percentageColor you want
        for (int i = 0; i < _portalColorPercentages.Length; i++)
        {
            // For example, portalColor (1, 0.5, 0) with a layer factor of 0.5 gives (0.5, 0.25,
            // 0). Alpha is then forced to 1 because the multiplication scaled it too.
            fullColor = portalColor * _portalColorPercentages[i];
            fullColor.a = 1f;

            _portalLayerImages[i].color = fullColor;
        }

        _portalFlashSequence = DOTween.Sequence();
        _portalFlashSequence.SetLoops(-1);

        // The flash target keeps the card color's hue and saturation but uses the fixed brightness
        // _colorHSVPercentage, so every layer flashes toward the same color.
        Color.RGBToHSV(portalColor, out var hueColor, out var saturationColor, out _);

        fullColor = Color.HSVToRGB(hueColor, saturationColor, _colorHSVPercentage);

        foreach (var item in _portalLayerImages)
        {
            // The Flash ease with an even flash count of 2 ends on the starting value, so each
            // layer returns to its own tint. Appended tweens flash the layers one after another.
            var tween = item.DOColor(fullColor, _colorFadeTime).SetEase(Ease.InOutFlash, 2, -1);
            _portalFlashSequence.Append(tween);
        }

        // A random lead-in of up to _colorStartDelay offsets this card's flash from the others.
        _portalFlashSequence.PrependInterval(Random.Range(0f, _colorStartDelay));
    }
    /// <summary>
    /// One IntegerReference is reused and only its value changes, so any holder of the reference
    /// from an earlier notification sees the new ID.
    /// </summary>
    private void PrepareIDReference(int id)
    {
        if (_cardIDReference == null)
        {
            _cardIDReference = new IntegerReference(id);
            return;
        }

        _cardIDReference.value = id;
    }

    public void SetData(int cardID, Sprite icon, CardType cardType)
    {
        // Initialization must run before PrepareColorSequence, so the layer factors come from the
        // authored colors and not a recolored card.
        TryInitializeData();

        _portalContents.sprite = icon;
        _holderButton.interactable = true;
        PrepareIDReference(cardID);
        PrepareColorSequence(GetCardColor(cardType));
    }
    public void Hide()
    {
        _holderButton.interactable = false;

        // The shared tweens are paused rather than killed because they are built only once, and
        // SetActivation replays them later.
        _portalMoveSequence.Pause();
        _contentScaleTween.Pause();
        _portalFlashSequence.Kill();
    }
    public void SetActivation(bool enabled)
    {
        if (enabled)
        {
            _portalMoveSequence.Play();
            _contentScaleTween.Play();
        }
        else
        {
            _portalMoveSequence.Pause();
            _contentScaleTween.Pause();
        }

        // The tweens are paused or resumed before the object's active state changes.
        gameObject.SetActive(enabled);
    }
    public void OnCardClicked()
    {
        // The payload is the shared ID reference. It is still null if SetData has never run.
        NtfUtils.notifications.PostNotification(Utils.selectPortalCard, this, _cardIDReference);
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        // Hide turns interaction off, so hidden cards ignore hover.
        if (_holderButton.interactable == false)
            return;

        IsHovering = true;

        RuntimeManager.PlayOneShot(_hoverSound);
        _scaleHolder.DOScale(Vector3.one * _scaleUp, _scaleTime);
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        if (IsHovering == false)
            return;

        IsHovering = false;

        _scaleHolder.DOScale(Vector3.one * _scaleDown, _scaleTime);
    }
}
