// Data of a slot (field) effect kind (name, icon, description, sounds), looked up by its SlotStatusEffectType and shown by the UI.
using FMODUnity;
using UnityEngine;

[CreateAssetMenu(fileName = "new_SlotStatusEffectInfo", menuName = "ScriptableObjects/Data/StatusEffects/Slot Status Effect Info", order = 1)]
public class SlotStatusEffectInfoSO : ScriptableObject
{
    [Header("Slot Status Effect Data")]
    public string slotStatusEffectName;
    public SlotStatusEffectType slotStatusEffectType;
    public Sprite icon;
    [TextArea]
    public string description;

    [Header("Sounds")]
    [EventRef, SerializeField] private string _appliedSoundEvent = "";
    [EventRef, SerializeField] private string _updatedSoundEvent = "";
    [EventRef, SerializeField] private string _removedSoundEvent = "";
    [EventRef, SerializeField] private string _specialSoundEvent = "";

    public string AppliedSoundEvent => _appliedSoundEvent;
    public string UpdatedSoundEvent => _updatedSoundEvent;
    public string RemovedSoundEvent => _removedSoundEvent;
    public string SpecialSoundEvent => _specialSoundEvent;
}
