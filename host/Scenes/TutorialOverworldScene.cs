// "TutorialOWBG_Scene": the first tutorial's overworld, its TutorialOverworldManagerBG with the overworld's parts
// (HUD, party, menus, loot, confirm dialog, unlock getter, pause menu), as "OWBG_Scene" has them.
public static class TutorialOverworldScene
{
    /// <summary>
    /// The whole overworld build is shared; only the manager type differs.
    /// </summary>
    [Scene("TutorialOWBG_Scene")]
    static void Build() => OverworldScene.Build<TutorialOverworldManagerBG>();
}
