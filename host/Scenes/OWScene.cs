// "OW_Scene": the first overworld, OverworldNewManager with its mini map (one room a room of the zone's map, clicked
// to travel there; a label shows the room's icon), the world transition and its menus (as the main overworld's), closed,
// the "Unlock Map" button; its starting characters, two of which start a run when the scene is loaded with none (on its
// own, or after a developer combat).
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class OWScene
{
    [Scene("OW_Scene")]
    static void Build()
    {
        var canvas = SceneKit.Make<Canvas>("Canvas").transform;
        var manager = SceneKit.Make<OverworldNewManager>("Overworld", canvas);
        manager.startingCharacters = new[] { "Burnout_CH", "Boyle_CH", "Hans_CH", "Nowak_CH" }.Select(n => Resources.Load<CharacterSO>("Characters/" + n)).ToArray();
        var miniMap = (MiniMapManager)SceneKit.Get(manager, "_miniMap");
        var room = (MiniMapRoomUI)SceneKit.Get(miniMap, "_roomTemplate");
        SceneKit.Make<RoomIcon>("Label", room.transform).Image = (Image)SceneKit.Get(room, "_roomContentImage");
        room.gameObject.SetActive(false);
        ((Component)SceneKit.Get(miniMap, "_roomConnectionTemplate")).gameObject.SetActive(false);
        OverworldScene.BuildMenus(manager); // as the main overworld's
        SceneKit.Button("Unlock Map", canvas, manager.OnUnlockMapPressed); // a developer's HUD button
        ((Component)SceneKit.Get(manager, "_extraUIHandler")).gameObject.SetActive(false);
    }

    // Nothing is drawn: a mini map room's label shows the name of its icon (its type once known).
    class RoomIcon : MonoBehaviour
    {
        public Image Image;
        void Update() => (GetComponent<Text>() ?? gameObject.AddComponent<Text>()).text = Image.sprite != null ? Image.sprite.name : "";
    }
}
