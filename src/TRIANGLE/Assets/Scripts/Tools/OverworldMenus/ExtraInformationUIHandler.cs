/*
 * Pops up one shared details panel for an attack, item, passive, glossary entry or achievement,
 * scaling it in and out with a tween. Each Set method fills one child layout, hides the other
 * four, cancels any pending close and plays the tween forward. HideInformation starts a delayed
 * close through WaitToHide. A Set call during that wait clears the shared _willBeClosing flag and
 * cancels the close, so a new show request keeps the panel open. If the object is disabled while a
 * close is pending, OnDisable finishes the close at once.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class ExtraInformationUIHandler : MonoBehaviour
{
    [Header("Tween info")]
    [SerializeField] private float _scaleTime = 0.3f;

    [Header("References")]
    [SerializeField] private Info_AttackLayout _attackLayout;
    [SerializeField] private Info_ItemLayout _itemLayout;
    [SerializeField] private Info_PassiveLayout _passiveLayout;
    [SerializeField] private Info_GlossaryLayout _glossaryLayout;
    [SerializeField] private Info_AchievementLayout _achievementLayout;

    [Header("Close Wait time")]
    [SerializeField] private float _closeTime = 1f;

    /// <summary>
    /// Built once and kept alive, so the same tween plays forward to open and backward to close.
    /// </summary>
    private Tween _scaleTween;
    /// <summary>
    /// True while a delayed close is pending. Every Set call resets it, and WaitToHide checks it
    /// every frame.
    /// </summary>
    private bool _willBeClosing = false;

    #region Scale Tween

    private void Awake()
    {
        // Starts at zero scale, so the panel stays invisible until the first open tween.
        transform.localScale = Vector3.zero;
        InitializeTween();
    }

    private void OnDisable()
    {
        // Unity stops coroutines when the object is disabled, so a pending WaitToHide would never
        // finish; the close is done here instead.
        if (_willBeClosing)
        {
            _willBeClosing = false;
            HideAllInformation();
        }
    }

    private void InitializeTween()
    {
        _scaleTween = transform.DOScale(Vector3.one, _scaleTime).SetEase(Ease.OutBack);
        // Without this, the tween would be destroyed after its first completion and could not be
        // replayed.
        _scaleTween.SetAutoKill(false);
        _scaleTween.Pause();
    }

    private void OpenMenu()
    {
        // Guards against a null tween, as when this runs before Awake has created it.
        if (_scaleTween == null) 
            InitializeTween();
        _scaleTween.PlayForward();
    }

    private void CloseMenu()
    {
        if (_scaleTween == null)
            InitializeTween();
        _scaleTween.PlayBackwards();
    }
    #endregion

    #region Set up information
    // ------------------------------ IMPLEMENTATION ------------------------------ \\
    public void SetAttackInformation(AbilitySO attack, ManaColorSO[] cost)
    {
        // Cancels a pending delayed close; WaitToHide sees the cleared flag on its next frame
        // check and exits.
        _willBeClosing = false;

        _attackLayout.SetInformation(attack.abilitySprite, attack.abilityName, attack.description, cost);
        _itemLayout.HideInformation();
        _passiveLayout.HideInformation();
        _glossaryLayout.HideInformation();
        _achievementLayout.HideInformation();

        OpenMenu();
    }

    public void SetItemInformation(BaseWearableSO item)
    {
        _willBeClosing = false;

        _itemLayout.SetInformation(item.wearableImage, item.wearableName, item.description, item.flavourText);
        _attackLayout.HideInformation();
        _passiveLayout.HideInformation();
        _glossaryLayout.HideInformation();
        _achievementLayout.HideInformation();

        OpenMenu();
    }

    public void SetPassiveInformation(BasePassiveAbilitySO passive, bool isCharacter)
    {
        _willBeClosing = false;

        _passiveLayout.SetInformation(passive.passiveIcon, passive.passiveAbilityName, passive.GetDescription(isCharacter));
        _attackLayout.HideInformation();
        _itemLayout.HideInformation();
        _glossaryLayout.HideInformation();
        _achievementLayout.HideInformation();

        OpenMenu();
    }

    public void SetGlossaryInformation(GlossaryPassives passive)
    {
        _willBeClosing = false;

        _glossaryLayout.SetInformation(passive.sprite, passive.name, passive.description);
        _attackLayout.HideInformation();
        _itemLayout.HideInformation();
        _passiveLayout.HideInformation();
        _achievementLayout.HideInformation();

        OpenMenu();
    }

    public void SetGlossaryInformation(StatusEffectInfoSO status)
    {
        _willBeClosing = false;

        _glossaryLayout.SetInformation(status.icon, status.statusEffectName, status.description);
        _attackLayout.HideInformation();
        _itemLayout.HideInformation();
        _passiveLayout.HideInformation();
        _achievementLayout.HideInformation();

        OpenMenu();
    }

    public void SetGlossaryInformation(SlotStatusEffectInfoSO field)
    {
        _willBeClosing = false;

        _glossaryLayout.SetInformation(field.icon, field.slotStatusEffectName, field.description);
        _attackLayout.HideInformation();
        _itemLayout.HideInformation();
        _passiveLayout.HideInformation();
        _achievementLayout.HideInformation();

        OpenMenu();
    }

    public void SetGlossaryInformation(GlossaryKeywords keyword)
    {
        _willBeClosing = false;

        // Keywords have no icon, so the text-only glossary variant is used.
        _glossaryLayout.SetInformation(keyword.keyword, keyword.description);
        _attackLayout.HideInformation();
        _itemLayout.HideInformation();
        _passiveLayout.HideInformation();
        _achievementLayout.HideInformation();

        OpenMenu();
    }

    public void SetAchievementInformation(Achievement_t ach, Sprite sprite)
    {
        _willBeClosing = false;

        _achievementLayout.SetInformation(sprite, ach.m_strName, ach.m_strDescription);
        _attackLayout.HideInformation();
        _itemLayout.HideInformation();
        _passiveLayout.HideInformation();
        _glossaryLayout.HideInformation();

        OpenMenu();
    }
    #endregion

    public void HideInformation()
    {
        // A close is already pending, so no second coroutine is started.
        if (_willBeClosing)
            return;

        // StartCoroutine needs an active object, so an inactive panel is hidden at once instead.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(WaitToHide());
            return;
        }

        HideAllInformation();
    }

    private void HideAllInformation()
    {
        _attackLayout.HideInformation();
        _itemLayout.HideInformation();
        _passiveLayout.HideInformation();
        _glossaryLayout.HideInformation();
        _achievementLayout.HideInformation();
        CloseMenu();
    }

    private IEnumerator WaitToHide()
    {
        _willBeClosing = true;
        // With _closeTime 1 at 60 frames per second, the loop runs about 60 frames. The flag is
        // read after each frame, so a Set call stops the close within one frame.
        float counter = _closeTime;
        while (counter > 0f)
        {
            yield return null;
            counter -= Time.deltaTime;
            if (!_willBeClosing)
                yield break;
        }

        // Cleared before hiding, so a later HideInformation can start a new delay.
        _willBeClosing = false;
        HideAllInformation();
    }
}
