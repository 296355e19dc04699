// "CombatArtGym" (a developer scene, loaded by name): CombatArtGym with CombatArtGymOperations, cycling the combat
// environments and their props and showing or hiding the enemy art layers.
using System.Linq;
using UnityEngine;

public static class CombatArtGymScene
{
    [Scene("CombatArtGym")]
    static void Build()
    {
        var ops = SceneKit.Make<CombatArtGymOperations>("CombatArtGym");
        // Each of the four layer fields gets an array of two new children named from the field,
        // e.g. "_enemySprites" gives "enemySprites0" and "enemySprites1".
        foreach (var layer in new[] { "_enemySprites", "_enemyGrids", "_enemyTargetPanels", "_enemySlotSEs" })
            SceneKit.Set(ops, layer, Enumerable.Range(0, 2).Select(i => Child(layer.TrimStart('_') + i, ops.transform)).ToArray());
        // CombatArtGym is added to the same object as the operations, so both components share its
        // transform and the children made above.
        var gym = ops.gameObject.AddComponent<CombatArtGym>();
        // Two combat environment prefabs are loaded from Resources into _environmentPrefabs; an
        // asset missing at its path leaves a null entry.
        SceneKit.Set(gym, "_environmentPrefabs", new[]
        {
            Resources.Load<CombatEnvironmentHandler>("Environments/Combat/Shore_CombatEnv"),
            Resources.Load<CombatEnvironmentHandler>("Environments/Combat/Orpheum_CombatEnv"),
        });

        var t = ops.transform;
        SceneKit.Button("Next Environment", t, ops.OnNextEnv);
        SceneKit.Button("Previous Environment", t, ops.OnPreviousEnv);
        SceneKit.Button("Next Prop", t, ops.OnNextProp);
        SceneKit.Button("Previous Prop", t, ops.OnPreviousProp);
        SceneKit.Button("Enemy Sprites", t, ops.OnEnemySprite);
        SceneKit.Button("Enemy Grids", t, ops.OnEnemyGrid);
        SceneKit.Button("Enemy Target Panels", t, ops.OnEnemyTargetPanel);
        SceneKit.Button("Enemy Slot Effects", t, ops.OnEnemySlotSE);
    }

    /// <summary>
    /// The child stays active, and SetParent with false keeps its local position rather than its
    /// world position.
    /// </summary>
    static GameObject Child(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }
}
