/*
 * Glossary asset exposing four inspector-filled arrays through read-only properties: passives,
 * status effects, slot status effects and keywords. The properties return the stored arrays rather
 * than copies. GlossaryKeywords and GlossaryPassives are the serializable entry types for the
 * keyword and passive lists, and their descriptions are edited as multi-line text areas.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "new_GlossaryDB", menuName = "ScriptableObjects/Game/Glossary DB", order = 1)]
public class GlossaryDataBase : ScriptableObject
{
    [SerializeField]
    private GlossaryPassives[] _passives;
    public GlossaryPassives[] Passives { get { return _passives; } }

    [SerializeField]
    private StatusEffectInfoSO[] _status;
    public StatusEffectInfoSO[] Status { get { return _status; } }

    [SerializeField]
    private SlotStatusEffectInfoSO[] _fields;
    public SlotStatusEffectInfoSO[] Fields { get { return _fields; } }

    [SerializeField]
    private GlossaryKeywords[] _keywords;
    public GlossaryKeywords[] Keywords { get { return _keywords; } }
}

[Serializable]
public class GlossaryKeywords
{
    public string keyword;
    [TextArea] public string description;
}

[Serializable]
public class GlossaryPassives
{
    public string name;
    [TextArea] public string description;
    public Sprite sprite;
}
