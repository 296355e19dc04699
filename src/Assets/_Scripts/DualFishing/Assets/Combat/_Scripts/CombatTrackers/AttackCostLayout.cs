/*
 * Drives the combat UI for an ability's mana cost slots and the button that performs the ability.
 * Combat code fills the slots through SetInformation, changes ability availability through
 * UpdateUseAbility, and toggles input through LockPlayerInput and UnLockPlayerInput. Each of these
 * ends by redrawing the perform button's interactable flag, label, sprite and self-damage text.
 * Awake must run before SetInformation, because it allocates CurrentCost, which SetSlot writes and
 * the button calculation reads. Presses of the fill-all and perform buttons are forwarded to
 * CombatManager as immediate actions.
 */
using TMPro;
using Tools;
using UnityEngine;
using UnityEngine.UI;

public class AttackCostLayout : MonoBehaviour
{
    [Header("Mana Bar References")]
    [SerializeField] private ManaSlotLayout[] _costSlots;

    [Header("Perform Button Data")]
    [SerializeField] private Button _performAttackButton;
    [SerializeField] private Image _performAttackImage;
    [SerializeField] private TMP_Text _performAttackText;
    [SerializeField] private TMP_Text _selfDamageText;

    /// <summary>
    /// Button sprites picked in UpdatePerformAttackButton: locked while input is locked or the
    /// ability is unusable, not-filled while an active slot lacks mana, otherwise good-filled or
    /// wrong-filled depending on whether any slot deals self damage.
    /// </summary>
    [SerializeField] private Sprite _notFilledSprite;
    [SerializeField] private Sprite _lockedSprite;
    [SerializeField] private Sprite _goodFilledSprite;
    [SerializeField] private Sprite _wrongFilledSprite;

    /// <summary>
    /// Button labels, picked in a fixed priority order: locked input first, then unusable ability,
    /// then all costs filled, else cost not filled.
    /// </summary>
    [SerializeField] string _playerInputLockedPAText = "Wait...";
    [SerializeField] string _cannotPerformAttackPAText = "Ability Used";
    [SerializeField] string _costNotFilledPAText = "Pigment Required";
    [SerializeField] string _canPerformAttackPAText = "Perform Ability";


    [Header("Audio Events")]
    [FMODUnity.EventRef]
    [SerializeField] private string _costFillEvent = "";
    [FMODUnity.EventRef]
    [SerializeField] private string _costRemoveEvent = "";
    [FMODUnity.EventRef]
    [SerializeField] private string _costFailedFillEvent = "";
    [FMODUnity.EventRef]
    [SerializeField] private string _performAbilityEvent = "";

    /// <summary>
    /// Required color for each cost slot, written by SetSlot; a slot that was never set keeps the
    /// value Awake gave it.
    /// </summary>
    public ManaColorSO[] CurrentCost { get; private set; }
    /// <summary>
    /// This and SlotsThatDealDamage are recomputed only in CalculatePerformAttackButtonState;
    /// UpdateUseAbility and the lock methods redraw using the last computed values.
    /// </summary>
    public bool AllActiveCostsFilled { get; private set; }
    public bool CanUseAbility { get; private set; }
    public int SlotsThatDealDamage { get; private set; }
    public int SlotCount { get { return _costSlots.Length; } }
    public Vector3 PerformAttackButtonLayoutPosition { get { return _performAttackButton.transform.position; } }

    /// <summary>
    /// Starts true, so the button stays non-interactable and shows the wait label until
    /// UnLockPlayerInput is called.
    /// </summary>
    public bool PlayerInputLocked { get; private set; } = true;

    #region Setting Information

    /// <summary>
    /// Redraws the button only; it does not reread the slots, so fill and damage counts come from
    /// the last SetInformation.
    /// </summary>
    public void UpdateUseAbility(bool canUseAbility)
    {
        CanUseAbility = canUseAbility;

        UpdatePerformAttackButton();
    }

    /// <summary>
    /// slots needs at least as many entries as _costSlots, since entry i drives cost slot i. A slot
    /// that has a mana slot gets its required color and shows placed mana with its grab state; a
    /// slot without one hides both its mana and itself.
    /// </summary>
    public void SetInformation(bool canUseAbility, CostSlotUIInfo[] slots)
    {
        CanUseAbility = canUseAbility;
        // Reactivates the layout in case HideLayout turned it off.
        gameObject.SetActive(true);

        for (int i = 0; i < _costSlots.Length; i++)
        {
            if (slots[i].HasManaSlot)
            {
                // Runs before the slot is shown, so that the required-color sprites and the
                // CurrentCost entry exist before the slot appears and before the button
                // calculation reads them.
                SetSlot(i, slots[i].ManaSlot);
                SetSlotActivity(i, true);

                ManaColorSO mana = slots[i].Mana;

                if (mana == null)
                {
                    SetManaActivity(i, false);
                }
                else
                {
                    SetMana(i, mana);
                    SetManaState(i, slots[i].BeingGrabbed);
                    SetManaActivity(i, true);
                }
            }
            else
            {
                SetManaActivity(i, false);
                SetSlotActivity(i, false);
            }
        }
        // Runs once every slot is written, so fill and damage come from the slot components' final
        // state.
        CalculatePerformAttackButtonState();
    }

    public void HideLayout()
    {
        gameObject.SetActive(false);
    }

    #endregion

    #region Playing Audio

    public void PlayFilledCostSound()
    {
        FMODUnity.RuntimeManager.PlayOneShot(_costFillEvent);
    }

    public void PlayRemovedCostSound()
    {
        FMODUnity.RuntimeManager.PlayOneShot(_costRemoveEvent);
    }

    public void PlayFailedFilledCostSound()
    {
        FMODUnity.RuntimeManager.PlayOneShot(_costFailedFillEvent);
    }

    #endregion

    /// <summary>
    /// A locked input overrides every other state: the button becomes non-interactable and shows
    /// the wait label and locked sprite.
    /// </summary>
    public void LockPlayerInput()
    {
        PlayerInputLocked = true;

        UpdatePerformAttackButton();
    }

    public void UnLockPlayerInput()
    {
        PlayerInputLocked = false;

        UpdatePerformAttackButton();
    }

    #region SetSlot Interface

    private void SetManaActivity(int index, bool enabled)
    {
        _costSlots[index].SetManaActivity(enabled);
    }

    private void SetMana(int index, ManaColorSO mana)
    {
        _costSlots[index].SetMana(mana);
    }

    private void SetManaState(int index, bool isGrabbed)
    {
        _costSlots[index].SetManaGrab(isGrabbed);
    }

    /// <summary>
    /// Storing the required color lets CalculatePerformAttackButtonState compare it with the mana
    /// placed in the slot.
    /// </summary>
    private void SetSlot(int index, ManaColorSO mana)
    {
        _costSlots[index].SetManaSlotSprites(mana.manaCostSelectedSprite, mana.manaCostSprite);

        CurrentCost[index] = mana;
    }

    private void SetSlotActivity(int index, bool enabled)
    {
        _costSlots[index].SetSlotActivity(enabled);
    }

    #endregion

    /// <summary>
    /// Example: three active slots all hold mana, and one reports DealsCostDamage for its placed
    /// mana, giving AllActiveCostsFilled true and SlotsThatDealDamage 1. Inactive slots are
    /// skipped, so a layout with no active slots counts as filled with zero damage.
    /// </summary>
    private void CalculatePerformAttackButtonState()
    {
        AllActiveCostsFilled = true;
        SlotsThatDealDamage = 0;

        for (int i = 0; i < _costSlots.Length; i++)
        {
            if (_costSlots[i].IsSlotActive)
            {
                if (!_costSlots[i].DoesSlotHaveMana)
                    AllActiveCostsFilled = false;

                // The check runs for every active slot, filled or not, but the count is displayed
                // only when all active slots are filled.
                if (CurrentCost[i].DealsCostDamage(_costSlots[i].CurrentMana))
                    SlotsThatDealDamage++;
            }
        }

        UpdatePerformAttackButton();
    }

    private void UpdatePerformAttackButton()
    {
        // Set interctable state
        _performAttackButton.interactable = CanUseAbility && !PlayerInputLocked && AllActiveCostsFilled;

        // Set Text
        if (PlayerInputLocked)
            _performAttackText.text = _playerInputLockedPAText;
        else if (!CanUseAbility)
            _performAttackText.text = _cannotPerformAttackPAText;
        else if (AllActiveCostsFilled)
            _performAttackText.text = _canPerformAttackPAText;
        else
            _performAttackText.text = _costNotFilledPAText;

        // The self-damage text stays empty unless the button shows a filled state with at least
        // one damaging slot.
        string sdText = "";
        // Set Image
        if (PlayerInputLocked || !CanUseAbility)
        {
            _performAttackImage.sprite = _lockedSprite;
        }
        else if (AllActiveCostsFilled)
        {
            _performAttackImage.sprite = (SlotsThatDealDamage > 0) ? _wrongFilledSprite : _goodFilledSprite;

            if(SlotsThatDealDamage > 0)
                sdText = $"{SlotsThatDealDamage * Utils.characterDamagePercentagePerManaCost}% Self Damage!";
        }
        else
        {
            _performAttackImage.sprite = _notFilledSprite;
        }

        _selfDamageText.text = sdText;
    }


    #region Unity Callbacks

    private void Awake()
    {
        // Sized to match the cost slots, because SetSlot and the button calculation index both
        // arrays with the same i.
        CurrentCost = new ManaColorSO[_costSlots.Length].Populate(null);

        for (int i = 0; i < _costSlots.Length; i++)
        {
            // Tags each slot with the Cost bar type and its array index.
            _costSlots[i].SetManaSlotIDs(ManaBarType.Cost, i);
        }
    }

    #endregion

    #region Immediate Action Buttons

    public void OnFillAllButtonPressed()
    {
        CombatManager.Instance.ProcessImmediateAction(new FillAllPressedImmediateAction());
    }

    public void OnPerformAbilityButtonPressed()
    {
        // The sound plays on every press, before the action is handed to CombatManager, whatever
        // that action then does.
        FMODUnity.RuntimeManager.PlayOneShot(_performAbilityEvent);

        CombatManager.Instance.ProcessImmediateAction(new PerformAbilityPressedImmediateAction());
    }

    #endregion
}
