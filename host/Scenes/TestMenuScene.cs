// "TestMenu" (a developer scene, loaded by name; the code names no scene for it): TestMenuManager's Start and
// Random Start, each preparing a run and loading "OW_Scene".
using UnityEngine;

public static class TestMenuScene
{
    [Scene("TestMenu")]
    static void Build()
    {
        var menu = SceneKit.Make<TestMenuManager>("TestMenu");
        SceneKit.Set(menu, "_basicCharacters", new[] { Character("Burnout_CH"), Character("Boyle_CH") });
        SceneKit.Set(menu, "_unlockedCharacters", new[] { Character("Boyle_CH"), Character("Hans_CH"), Character("Nowak_CH") });
        SceneKit.Button("Start", menu.transform, menu.OnStart);
        SceneKit.Button("Random Start", menu.transform, menu.OnRandomStart);
    }

    static CharacterSO Character(string name) => Resources.Load<CharacterSO>("Characters/" + name);
}
