/*
 * Represents one enemy slot on the field. It exposes the grid and attack positions and turns the
 * slot's field-effect list into visible effects. The icon list and targeting go to the
 * EnemySlotUILayout given in InitializeSlot, which must be called before any method that uses
 * SlotUI.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemySlotLayout : MonoBehaviour
{
    [Header("Grid")]
    [SerializeField] private GameObject _gridObject;

    [Header("Field Effects")]
    [SerializeField] private ParticleSystem _fireParticles;
    [SerializeField] private GameObject _constrictedEffect;
    [SerializeField] private GameObject _shieldEffect;

    [Header("Locators")]
    [SerializeField] private Transform _attackLocator;

    public Vector3 SlotPosition => _gridObject.transform.position;
    public Transform AttackLocation => _attackLocator;
    public EnemySlotUILayout SlotUI { get; private set; }

    public int SlotID { get; private set; }

    #region Initialization
    public void InitializeSlot(int slotID, EnemySlotUILayout slotUI)
    {
        SlotID = slotID; SlotUI = slotUI;
    }

    #endregion

    #region Visualization

    public void SetGridActivity(bool enable)
    {
        _gridObject.SetActive(enable);
    }

    /// <summary>
    /// Each effect type sets a flag; unrecognised types are skipped, and duplicates just set the
    /// same flag again. All three effects are then set, so any absent type is switched off. For
    /// example, [OnFire, Shield] plays fire, shows the shield and hides constriction, while an
    /// empty list turns all three off.
    /// </summary>
    public void UpdateFieldListLayout(List<SlotStatusEffectInfoSO> effects, Sprite[] icons, string[] texts)
    {
        SlotUI.UpdateFieldListLayout(SlotID, icons, texts);

        bool fire = false;
        bool shield = false;
        bool constricted = false;

        foreach (SlotStatusEffectInfoSO effect in effects)
        {
            switch (effect.slotStatusEffectType)
            {
                case SlotStatusEffectType.Shield:
                    shield = true;
                    break;
                case SlotStatusEffectType.Constricted:
                    constricted = true;
                    break;
                case SlotStatusEffectType.OnFire:
                    fire = true;
                    break;
                default:
                    break;
            }
        }

        SetFireActivity(fire); SetShieldActivity(shield); SetConstrictedActivity(constricted);
    }

    public void SetFireActivity(bool enable)
    {
        // The particles are played or stopped rather than deactivated, so particles already
        // emitted end on their own.
        if (enable) { _fireParticles.Play(); }
        else { _fireParticles.Stop(); }
    }
    public void SetShieldActivity(bool enable)
    {
        _shieldEffect.SetActive(enable);
    }
    public void SetConstrictedActivity(bool enable)
    {
        _constrictedEffect.SetActive(enable);
    }

    public void ShowTarget(Sprite[] icons, Color[] colors)
    {
        SlotUI.ShowTarget(icons, colors);
    }

    public void HideTarget()
    {
        SlotUI.HideTarget();
    }
    #endregion
}
