// The host's placeholder scene: the NGUI UI root with its camera, as every scene of the project holds it, then the scene's own class.
using System;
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

        var type = Engine.FindProjectType(scene, typeof(MonoBehaviour)) ?? Engine.FindProjectType(scene.Replace("_", ""), typeof(MonoBehaviour));
        if (type == null) Console.WriteLine($"[host] {scene}: its class is not in the build yet");
        Placeholders.Create(scene, type, false);
    }
}
