// The host's placeholder scene: the NGUI UI root with its camera, as every scene of the project holds it, then the scene's own class.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;
using UnityStandIn;

static class SceneBuilder
{
    public static void Build(string scene)
    {
        var uiRoot = Placeholders.Create("UI Root", Engine.FindProjectType("UIRoot", typeof(MonoBehaviour)), false);
        uiRoot.layer = LayerMask.NameToLayer("UI");
        var camera = new GameObject("Camera");
        camera.layer = uiRoot.layer;
        camera.transform.SetParent(uiRoot.transform, false);
        camera.AddComponent<Camera>();
        var uiCamera = Engine.FindProjectType("UICamera", typeof(MonoBehaviour));
        if (uiCamera != null) camera.AddComponent(uiCamera);

        if (scene == "Scene_Formation2")
        {
            var formation = Engine.FindProjectType("FormationSet", typeof(MonoBehaviour));
            var map = Placeholders.Create("FormationMap", formation, false);
            map.AddComponent(Engine.FindProjectType("StageMapData", typeof(MonoBehaviour)));
            // each "add an android" mark stands on its own cell of the 3x3 grid
            var adds = (IList)formation.GetField("_listAddCharacter", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(map.GetComponent<MonoBehaviour>());
            for (int i = 0; i < adds.Count; i++) adds[i].GetType().GetField("lineSpot", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(adds[i], i);
        }
        var type = Engine.FindProjectType(scene, typeof(MonoBehaviour)) ?? Engine.FindProjectType(scene.Replace("_", ""), typeof(MonoBehaviour));
        if (type == null) Console.WriteLine($"[host] {scene}: its class is not in the build yet");
        var root = Placeholders.Create(scene, type, false);
        if (scene == "Scene_StageBattle") BattleMap();
        if (scene == "Scene_Lodging")
        {
            // the archive object beside the room captain: a touch on its collider opens the archives (RoomArchives.OnPick)
            var archives = Child(root, "RoomArchives");
            Set(archives.AddComponent(Engine.FindProjectType("RoomArchives", typeof(MonoBehaviour))), "_boxCollider", archives.AddComponent<BoxCollider>());
        }
        if (scene == "ChatRoomUI" || scene == "NGUIChatRoomUI")
        {
            // the emoji chat room's scene: how many messages its list keeps, no test history; the NGUI room's send button calls it
            var room = root.GetComponent<MonoBehaviour>();
            Set(room, "maxChatCount", 20);
            Set(room, "testChatData", new UserData[0]);
            if (scene == "NGUIChatRoomUI") ((UIButton)type.GetField("sendBtn").GetValue(room)).onClick.Add(new EventDelegate(room, "SendBtnClicker"));
        }
        if (scene == "Scene_Formation2")
        {
            // the scene holds 8 monster lines: Panel_SquadInfo writes squad slot i at ListCreature[8 + i]
            var formation2 = root.GetComponent<MonoBehaviour>();
            var lines = (Transform[])type.GetField("_transMonsterLine", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(formation2);
            Array.Resize(ref lines, 8);
            Set(formation2, "_transMonsterLine", lines);
        }
    }

    // What the battle scene holds and the code walks by name: the map's spots, each with the androids' and the monsters'
    // 3x3 cells; the camera rig (MapCameraControl over its cameras), the opening camera (BattleCamera) and the BattleManager
    // with what it holds (the battle's UI root, which a mid-battle cutscene hides).
    static void BattleMap()
    {
        var map = new GameObject("StageMapData");
        map.SetActive(false);
        var camPos = new Transform[8];
        for (int s = 0; s < 8; s++)
        {
            var spot = new GameObject("spot" + s);
            spot.transform.SetParent(map.transform, false);
            spot.transform.localPosition = new Vector3(20 * s, 0, 0);
            camPos[s] = spot.transform;
            foreach (var side in new[] { "character", "monster" })
            {
                var cells = new GameObject(side);
                cells.transform.SetParent(spot.transform, false);
                for (int r = 1; r <= 3; r++)
                    for (int c = 1; c <= 3; c++)
                    {
                        var cell = new GameObject($"line{c}-{r}");
                        cell.transform.SetParent(cells.transform, false);
                        cell.transform.localPosition = new Vector3(side == "character" ? -c : c, r, 0);
                        cell.AddComponent<SpriteRenderer>();
                        new GameObject("base_ATKRange").transform.SetParent(cell.transform, false);
                    }
            }
        }
        var data = map.AddComponent(Engine.FindProjectType("StageMapData", typeof(MonoBehaviour)));
        Set(data, "_goBG", Child(map, "bg"));
        Set(data, "_creatureParent", Child(map, "creatures").transform);
        Set(data, "_camPos", camPos);
        map.SetActive(true);
        var rig = new GameObject("MapCameraControl");
        rig.SetActive(false);
        new GameObject("Camera", typeof(Camera)).transform.SetParent(rig.transform, false);
        rig.AddComponent(Engine.FindProjectType("MapCameraControl", typeof(MonoBehaviour)));
        rig.SetActive(true);
        Placeholders.Create("BattleCamera", Engine.FindProjectType("BattleCamera", typeof(MonoBehaviour)), false);
        Placeholders.Create("BattleManager", Engine.FindProjectType("BattleManager", typeof(MonoBehaviour)), false);
    }

    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    static void Set(Component c, string field, object value) =>
        c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(c, value);
}
