/*
 * Maps portal sign types to sprites. InitializeSignDB merges the default sign and the five
 * inspector arrays into one dictionary, and it must run before TryGetSignIcon. Until then, every
 * lookup misses and falls back to the default sign.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "new_PortalSignsDB", menuName = "ScriptableObjects/OverworldBG/Portal Signs DB", order = 1)]
public class PortalSignsDataBaseSO : ScriptableObject
{
    [SerializeField]
    private Sprite _defaultSign;

    [SerializeField]
    private PortalSignIcon[] _characterSigns;
    [SerializeField]
    private PortalSignIcon[] _enemySigns;
    [SerializeField]
    private PortalSignIcon[] _bossSigns;
    [SerializeField]
    private PortalSignIcon[] _npcSigns;
    [SerializeField]
    private PortalSignIcon[] _otherSigns;

    private Dictionary<SignType, Sprite> _signDB = new Dictionary<SignType, Sprite>();

    public void InitializeSignDB()
    {
        // Clearing first lets this run again without duplicate-key errors. A SignType repeated
        // across or within the arrays, or an entry set to None (already taken by the default),
        // still makes Add throw.
        _signDB.Clear();
        _signDB.Add(SignType.None, _defaultSign);

        foreach (var pair in _characterSigns)
            _signDB.Add(pair.signType, pair.signIcon);

        foreach (var pair in _enemySigns)
            _signDB.Add(pair.signType, pair.signIcon);

        foreach (var pair in _bossSigns)
            _signDB.Add(pair.signType, pair.signIcon);

        foreach (var pair in _npcSigns)
            _signDB.Add(pair.signType, pair.signIcon);

        foreach (var pair in _otherSigns)
            _signDB.Add(pair.signType, pair.signIcon);
    }

    public Sprite TryGetSignIcon(SignType signType)
    {
        if (_signDB.TryGetValue(signType, out var sprite))
        {
            return sprite;
        }
        // Unknown types, including every type before initialization, get the default sprite rather
        // than null.
        return _defaultSign;
    }

    [Serializable]
    public class PortalSignIcon
    {
        public SignType signType;
        public Sprite signIcon;
    }
}
