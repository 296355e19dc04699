/*
 * Groups one character's field sprite, health bar, ability marker and status list. The sprite and
 * a back holder sit on the back locator, and a front holder sits on the front locator.
 * InitializeCharacter, MoveCharacter and FinalizeCharacter keep all three on matching parents.
 * Each reparent is followed by zeroing the offsets so each rect fills its new parent's anchors.
 * UpdateStatusListLayout reads CharacterID from the field entity, so it needs InitializeCharacter
 * to have run.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterInfoLayout : MonoBehaviour
{
    [Header("Holders")]
    [SerializeField] private RectTransform _frontHolder;
    [SerializeField] private RectTransform _backHolder;
    [Header("Character")]
    [SerializeField] private CharacterInFieldLayout _character;
    [Header("Health")]
    [SerializeField] private CombatHealthBarLayout _health;
    [Header("Status Effects")]
    [SerializeField] private UnitEffectListLayout _statusListLayout;
    [Header("Ability Status")]
    [SerializeField] private GameObject _canPerformAbilityMarker;



    public CharacterInFieldLayout FieldEntity => _character;
    public Vector3 FieldPosition => _character.Position;

    /// <summary>
    /// The sprite goes onto backLocation, the same parent as _backHolder. Health, ability marker
    /// and status list are then filled from charaInfo.
    /// </summary>
    public void InitializeCharacter(int id, int slotID, Transform backLocation, Transform frontLocation, CharacterCombatUIInfo charaInfo)
    {
        _character.Initialization(id, slotID, backLocation, charaInfo.Portrait, charaInfo.BackPortrait, charaInfo.CharacterAnimator);
        _backHolder.SetParent(backLocation);
        _backHolder.offsetMax = Vector2.zero;
        _backHolder.offsetMin = Vector2.zero;
        _frontHolder.SetParent(frontLocation);
        _frontHolder.offsetMax = Vector2.zero;
        _frontHolder.offsetMin = Vector2.zero;
        UpdateHealthAndAbilityLayout(charaInfo.HealthColor, charaInfo.CurrentHealth, charaInfo.MaxHealth, charaInfo.HealthBarSpriteType);
        UpdateStatusListLayout(charaInfo.StatusEffectsSpriteArray, charaInfo.StatusEffectTextArray);
    }

    public void FinalizeCharacter()
    {
        // Hides the sprite and returns it and both holders under this object.
        _character.FinalizeCharacterField(transform);
        _backHolder.SetParent(transform);
        _backHolder.offsetMax = Vector2.zero;
        _backHolder.offsetMin = Vector2.zero;
        _frontHolder.SetParent(transform);
        _frontHolder.offsetMax = Vector2.zero;
        _frontHolder.offsetMin = Vector2.zero;
    }

    /// <summary>
    /// Refreshes the sprites, animator, health and ability marker. The status list is not updated
    /// here.
    /// </summary>
    public void TransformCharacter(CharacterCombatUIInfo charaInfo)
    {
        _character.TransformCharacter(charaInfo.Portrait, charaInfo.BackPortrait, charaInfo.CharacterAnimator);
        UpdateHealthAndAbilityLayout(charaInfo.HealthColor, charaInfo.CurrentHealth, charaInfo.MaxHealth, charaInfo.HealthBarSpriteType);
    }

    /// <summary>
    /// The sprite tweens to the new back location while both holders snap there immediately. The
    /// slot ID is updated first so the sprite reports its new slot.
    /// </summary>
    public void MoveCharacter(int slotID, Transform backLocation, Transform frontLocation)
    {
        _character.UpdateSlotID(slotID);
        _character.MoveToLocation(backLocation);
        _backHolder.SetParent(backLocation);
        _backHolder.offsetMax = Vector2.zero;
        _backHolder.offsetMin = Vector2.zero;
        _frontHolder.SetParent(frontLocation);
        _frontHolder.offsetMax = Vector2.zero;
        _frontHolder.offsetMin = Vector2.zero;
    }

    /// <summary>
    /// The ability marker is shown only for the CombatCharacterWithAbility bar type and hidden for
    /// every other type.
    /// </summary>
    public void UpdateHealthAndAbilityLayout(ManaColorSO health, int current, int max, HealthBarType barType)
    {
        _health.SetInformation(health, current, max, barType);

        // Ability
        bool activeAbilityFlag = barType == HealthBarType.CombatCharacterWithAbility;
        _canPerformAbilityMarker.SetActive(activeAbilityFlag);
    }

    /// <summary>
    /// Entries are keyed by the character's ID with false. CharacterSlotLayout uses the same call
    /// with its slot ID and true.
    /// </summary>
    public void UpdateStatusListLayout(Sprite[] icons, string[] texts)
    {
        _statusListLayout.SetInformation(FieldEntity.CharacterID, icons, texts, false);
    }
}
