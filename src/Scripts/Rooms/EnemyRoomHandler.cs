/*
 * Room handler for an enemy encounter. Every enemy selectable sends the enemy-combat notification
 * with the room's data ID. Each enemy in the bundle is drawn in the renderer slot matching its
 * combat slot, with its corpse sprite in the parallel corpse slot. PrepareRoom shows the living
 * group or the corpse group depending on whether the bundle is defeated.
 */
using static Tools.NtfUtils;
using UnityEngine;

public class EnemyRoomHandler : BaseRoomHandler
{
    [Header("RoomItem Locators")]
    [SerializeField] BasicRoomItem[] _enemySelectables;

    [Header("Group Locators")]
    [SerializeField] GameObject _enemyGang;
    [SerializeField] GameObject _corpseGang;

    [Header("Individual Renderers")]
    [SerializeField] SpriteRenderer[] _enemyRenderers;
    [SerializeField] SpriteRenderer[] _corpseRenderers;

    private EnemyCombatBundle _enemyBundle;

    protected override BaseRoomItem[] RoomSelectables => _enemySelectables;
    public override bool HasRoomAmbience => false;
    public override AmbienceType AmbienceType => AmbienceType.Secret;
    public override OverworldRoomState GetRoomState => OverworldRoomState.EnemyNear;

    protected override void PopulateRoom(IGameCheckData gameData, IMinimalRunInfoData runData, IMinimalZoneInfoData zoneData, int dataID)
    {
        var iR = new IntegerReference(dataID);
        foreach (var sel in _enemySelectables) {
            sel.SetClickData(Tools.Utils.enemyCombatNtf, iR);
        }

        _enemyBundle = zoneData.GetEnemyCombatBundle(dataID);

        // combatSlot indexes both renderer arrays, so each array needs an entry for every slot an
        // enemy can occupy.
        foreach (var enem in _enemyBundle.Enemies) {
            var index = enem.combatSlot;
            _enemyRenderers[index].sprite = enem.enemy.enemyOverworldSprite;
            _enemyRenderers[index].enabled = true;

            _corpseRenderers[index].sprite = enem.enemy.enemyOWCorpseSprite;
            _corpseRenderers[index].enabled= true;

            var size = enem.enemy.size;
            // An enemy wider than one slot is centred over the slots it covers.
            if(size > 1) { RepositionBySize(index, size); }
        }
    }

    private void RepositionBySize(int index, int size)
    {
        // Averages the x positions of slots index to index+size-1, ignoring slots past the array
        // end, and moves only the first slot's renderers. For example, slots at x 2 and 4 give 3.
        // Index 4 with size 2 in a five-slot array averages slot 4 alone, so nothing moves.
        var healthPosition = _enemyRenderers[index].transform.position;
        var corpsePosition = _corpseRenderers[index].transform.position;

        var cont = 1;
        for(int i = index+1; i < index + size; i++) {
            if(i >= _enemyRenderers.Length) { break; }
            healthPosition.x += _enemyRenderers[i].transform.position.x;
            corpsePosition.x += _corpseRenderers[i].transform.position.x;
            cont += 1;
        }

        healthPosition.x /= cont;
        corpsePosition.x /= cont;

        _enemyRenderers[index].transform.position = healthPosition;
        _corpseRenderers[index].transform.position = corpsePosition;
    }

    public override void PrepareRoom()
    {
        // There is nothing to toggle until PopulateRoom has stored a bundle.
        if (_enemyBundle == null) { return; }

        if(_enemyBundle.IsBundleDefeated) {
            _enemyGang.SetActive(false);
            _corpseGang.SetActive(true);
        }
        else {
            _enemyGang.SetActive(true);
            _corpseGang.SetActive(false);
        }
    }
}
