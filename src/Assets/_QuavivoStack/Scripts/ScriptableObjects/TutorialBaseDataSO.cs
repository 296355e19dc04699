/*
 * Defines the base tutorial asset, whose virtual hooks for resetting, preparing overworld and
 * combat data, and subscribing to notifications all do nothing by default. It also defines the
 * serializable trigger types that tutorial assets hold. Subclasses override only the hooks they
 * use, and callers can invoke every hook on any subclass. Each trigger pairs dialogue start nodes
 * with a hasTriggered flag. Each has one copy constructor from its own type and one from its
 * save-data type, and the save-data version casts stored ints back to enums.
 */
using UnityEngine;

/// <summary>
/// In MainTutorialDataSO, the combat notification hook reads the dictionaries built by the combat
/// data hook, so the data hook is called first.
/// </summary>
public abstract class TutorialBaseDataSO : ScriptableObject
{
    public virtual void ResetTutorialData() { }
    public virtual void PrepareOverworldTutorialData() { }
    public virtual void PrepareOverworldNotifications(Notifications notifications) { }
    public virtual void PrepareCombatTutorialData() { }
    public virtual void PrepareCombatNotifications(Notifications notifications) { }
}



#region Trigger Types
[System.Serializable]
public class BasicTutorialTrigger
{
    /// <summary>
    /// Names the Yarn node where the dialogue starts.
    /// </summary>
    public string startNode;
    /// <summary>
    /// Once true, the tutorial is skipped when notifications are prepared.
    /// </summary>
    public bool hasTriggered;

    public BasicTutorialTrigger() { }
        
    public BasicTutorialTrigger(BasicTutorialTrigger copy)
    {
        this.startNode = copy.startNode;
        this.hasTriggered = copy.hasTriggered;
    }

    public BasicTutorialTrigger(BasicTutorialTriggerSaveData copy)
    {
        this.startNode = copy.startNode;
        this.hasTriggered = copy.hasTriggered;
    }
}

[System.Serializable]
public class PigmentTutorialTrigger
{
    /// <summary>
    /// Compared against a damaged enemy's health pigment; damage on a different pigment fires the
    /// trigger.
    /// </summary>
    public PigmentType pigmentType;
    public string startNode;
    public bool hasTriggered;
    
    public PigmentTutorialTrigger() { }

    public PigmentTutorialTrigger(PigmentTutorialTrigger copy)
    {
        this.pigmentType = copy.pigmentType;
        this.startNode = copy.startNode;
        this.hasTriggered = copy.hasTriggered;
    }

    /// <summary>
    /// The stored int is cast back to PigmentType. An int outside the enum's named members still
    /// casts without error.
    /// </summary>
    public PigmentTutorialTrigger(PigmentTutorialTriggerSaveData copy)
    {
        this.pigmentType = (PigmentType)copy.pigmentType;
        this.startNode = copy.startNode;
        this.hasTriggered = copy.hasTriggered;
    }
}

[System.Serializable]
public class StringTutorialTrigger
{
    /// <summary>
    /// Compared for equality with a dying character's Name.
    /// </summary>
    public string compareString;
    public string startNode;
    public bool hasTriggered;
    
    public StringTutorialTrigger() { }

    public StringTutorialTrigger(StringTutorialTrigger copy)
    {
        this.compareString = copy.compareString;
        this.startNode = copy.startNode;
        this.hasTriggered = copy.hasTriggered;
    }

    public StringTutorialTrigger(StringTutorialTriggerSaveData copy)
    {
        this.compareString = copy.compareString;
        this.startNode = copy.startNode;
        this.hasTriggered = copy.hasTriggered;
    }
}

[System.Serializable]
public class StatusTutorialTrigger
{
    /// <summary>
    /// New triggers default to Cursed until set in the editor.
    /// </summary>
    public StatusEffectType statusType = StatusEffectType.Cursed;
    /// <summary>
    /// Chosen when the affected unit is a character; otherwise enemyDialogueStartNode is used.
    /// </summary>
    public string characterDialogueStartNode;
    public string enemyDialogueStartNode;
    public bool hasTriggered;
    
    public StatusTutorialTrigger() { }

    public StatusTutorialTrigger(StatusTutorialTrigger copy)
    {
        this.statusType = copy.statusType;
        this.characterDialogueStartNode = copy.characterDialogueStartNode;
        this.enemyDialogueStartNode = copy.enemyDialogueStartNode;
        this.hasTriggered = copy.hasTriggered;
    }

    public StatusTutorialTrigger(StatusTutorialTriggerSaveData copy)
    {
        // The stored int is cast back to the status enum.
        this.statusType = (StatusEffectType)copy.statusType;
        this.characterDialogueStartNode = copy.characterDialogueStartNode;
        this.enemyDialogueStartNode = copy.enemyDialogueStartNode;
        this.hasTriggered = copy.hasTriggered;
    }
}

[System.Serializable]
public class FieldTutorialTrigger
{
    /// <summary>
    /// New triggers default to Constricted until set in the editor.
    /// </summary>
    public SlotStatusEffectType fieldType = SlotStatusEffectType.Constricted;
    public string characterDialogueStartNode;
    public string enemyDialogueStartNode;
    public bool hasTriggered;
    
    public FieldTutorialTrigger() { }

    public FieldTutorialTrigger(FieldTutorialTrigger copy)
    {
        this.fieldType = copy.fieldType;
        this.characterDialogueStartNode = copy.characterDialogueStartNode;
        this.enemyDialogueStartNode = copy.enemyDialogueStartNode;
        this.hasTriggered = copy.hasTriggered;
    }

    public FieldTutorialTrigger(FieldTutorialTriggerSaveData copy)
    {
        // The stored int is cast back to the slot effect enum.
        this.fieldType = (SlotStatusEffectType)copy.fieldType;
        this.characterDialogueStartNode = copy.characterDialogueStartNode;
        this.enemyDialogueStartNode = copy.enemyDialogueStartNode;
        this.hasTriggered = copy.hasTriggered;
    }
}
#endregion
