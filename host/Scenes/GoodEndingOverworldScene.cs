// "GoodEndingOWBG_Scene": the good ending's overworld, its GoodEndingOverworldManagerBG with the overworld's parts
// (as "OWBG_Scene" has them) and the talk it starts with.
using UnityEngine;

public static class GoodEndingOverworldScene
{
    [Scene("GoodEndingOWBG_Scene")]
    static void Build()
    {
        var manager = OverworldScene.Build<GoodEndingOverworldManagerBG>();
        SceneKit.Set(manager, "_startDialog", Resources.Load<DialogueSO>("Dialogues/GoodEndingOW_Dialogue"));
    }
}
