// "CinematicRecordingMenu" (a developer scene, loaded by name): CinematicRecordingMenu's nine buttons, combats to
// record with their party and enemies, the main menu and the cinematics.
using UnityEngine;

public static class CinematicRecordingMenuScene
{
    [Scene("CinematicRecordingMenu")]
    static void Build()
    {
        var menu = SceneKit.Make<CinematicRecordingMenu>("CinematicRecordingMenu");
        var party = DevParty.Load();
        menu.combat1 = party;
        menu.combat2 = menu.combat3 = menu.combat4 = menu.combat5 = new[] { party[0] };
        var boss = Resources.Load<SpecificEnemyBundleSO>("EnemyBundles/Bundle_IdolBoss");
        var bundle = Resources.Load<SpecificEnemyBundleSO>("EnemyBundles/Bundle_MungKeko");
        menu.enemy1 = menu.enemy3 = menu.enemy5 = bundle;
        menu.enemy2 = menu.enemy4 = menu.enemy6 = boss;

        var t = menu.transform;
        System.Action[] handlers = { menu.OnButton1, menu.OnButton2, menu.OnButton3, menu.OnButton4, menu.OnButton5,
            menu.OnButton6, menu.OnButton7, menu.OnButton8, menu.OnButton9 };
        for (int i = 0; i < handlers.Length; i++) SceneKit.Button("Button " + (i + 1), t, handlers[i]);
    }
}
