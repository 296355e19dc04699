// Data of a status effect kind (name, icon, description, sounds), looked up by its StatusEffectType and shown by the UI.
using FMODUnity;
using UnityEngine;

/// <summary>
/// CreateAssetMenu lets new assets of this data be made from the editor's create menu.
/// </summary>
[CreateAssetMenu(fileName = "new_StatusEffectInfo", menuName = "ScriptableObjects/Data/StatusEffects/Status Effect Info", order = 1)]
public class StatusEffectInfoSO : ScriptableObject
{
    [Header("Status Effect Data")]
    public string statusEffectName;
    public StatusEffectType statusEffectType;
    public Sprite icon;
    /// <summary>
    /// TextArea gives the description a multi-line box in the inspector.
    /// </summary>
    [TextArea]
    public string description;

    /// <summary>
    /// EventRef marks each string as an FMOD event path for the inspector's picker. The fields stay
    /// private and serialized, and the properties below only let other code read them.
    /// </summary>
    [Header("Sounds")]
    [EventRef, SerializeField] private string _appliedSoundEvent = "";
    [EventRef, SerializeField] private string _updatedSoundEvent = "";
    [EventRef, SerializeField] private string _removedSoundEvent = "";
    [EventRef, SerializeField] private string _specialSoundEvent01 = "";
    [EventRef, SerializeField] private string _specialSoundEvent02 = "";

    public string AppliedSoundEvent => _appliedSoundEvent;
    public string UpdatedSoundEvent => _updatedSoundEvent;
    public string RemovedSoundEvent => _removedSoundEvent;
    public string SpecialSoundEvent01 => _specialSoundEvent01;
    public string SpecialSoundEvent02 => _specialSoundEvent02;
}
