/*
 * Shows dialogue characters in their places. Each place holds at most one model, made by
 * ResourceManager under the scene's model parent for that place, or under this object. Entering
 * slides a model from its off-screen point to its destination in MOVE_TIME by coroutine; exiting
 * slides it back and destroys it, or destroys it at once. A face change swaps in a new model at
 * the old one's spot. Callbacks always run, even when a model fails to load or none is present.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 대화에 나오는 캐릭터(액터): 자리(좌/우/가운데)별 모델을 만들고, 화면 밖에서 들어오고 나가게 합니다.
/// </summary>
public class ActorManager : MonoSingleton<ActorManager>
{
    /// <summary>
    /// Slide length in seconds: about 18 frames at 60 fps.
    /// </summary>
    private const float MOVE_TIME = 0.3f;

    public Transform offscreen_left;
    public Transform offscreen_right;
    public Transform offscreen_top;
    public Transform offscreen_bottom;
    /// <summary>
    /// Destinations in local space; only LEFT and RIGHT have one, and any other place goes to zero.
    /// </summary>
    public Vector2 _leftDest;
    public Vector2 _righDest;

    private Dictionary<Actor_Positions, GameObject> _dicActor = new Dictionary<Actor_Positions, GameObject>();
    /// <summary>
    /// An activation is stored per place and dropped when the actor there exits.
    /// </summary>
    private Dictionary<Actor_Positions, SCG_ACTIVATION> _dicActivation = new Dictionary<Actor_Positions, SCG_ACTIVATION>();

    private Transform GetParent(Actor_Positions position)
    {
        Scene_DialogNovel scene = Scene_DialogNovel.GetClass();
        // The enum value is the index, so LEFT uses modelParent[1]; with no scene, too short an
        // array or an empty slot, the model goes under this object.
        if (scene != null && scene.modelParent != null && (int)position < scene.modelParent.Length && scene.modelParent[(int)position] != null)
            return scene.modelParent[(int)position].transform;
        return transform;
    }

    private Vector3 GetDest(Actor_Positions position)
    {
        switch (position)
        {
            case Actor_Positions.LEFT:
                // The Vector2 fields widen to Vector3 with z = 0.
                return _leftDest;
            case Actor_Positions.RIGHT:
                return _righDest;
            default:
                return Vector3.zero;
        }
    }

    private Vector3 GetOffscreen(Actor_Positions position)
    {
        Transform offscreen;
        switch (position)
        {
            case Actor_Positions.LEFT:
                offscreen = offscreen_left;
                break;
            case Actor_Positions.RIGHT:
                offscreen = offscreen_right;
                break;
            default:
                // CENTER, and any other place, comes in from the bottom.
                offscreen = offscreen_bottom;
                break;
        }
        // Without an off-screen transform, the start is the destination, so no slide is seen.
        return offscreen != null ? offscreen.localPosition : GetDest(position);
    }

    private GameObject CreateActor(Actor_Positions position, string actorName, string prefabName)
    {
        GameObject go = SingleTon<ResourceManager>.Instance.LoadCharacter2D(prefabName, GetParent(position), true);
        if (go == null)
            return null;

        Actor actor = go.GetComponent<Actor>();
        if (actor != null)
            actor.actor_name = actorName;
        // Overwrites whatever was stored for the place; callers clear it first.
        _dicActor[position] = go;
        return go;
    }

    private IEnumerator coMove(GameObject go, Vector3 from, Vector3 to, bool destroy, Action callback)
    {
        // Stops early if the model is destroyed mid-slide; with 0.125 s frames it sets 0, 5/12 and
        // 5/6 of the way, and the step after the loop puts it exactly at to.
        for (float time = 0f; time < MOVE_TIME && go != null; time += Time.deltaTime)
        {
            go.transform.localPosition = Vector3.Lerp(from, to, time / MOVE_TIME);
            yield return null;
        }

        if (go != null)
        {
            go.transform.localPosition = to;
            if (destroy)
                Destroy(go);
        }

        // Runs even when the model was destroyed during the slide, so a waiting caller always
        // continues.
        if (callback != null)
            callback();
    }

    public void EnterActor(Actor_Positions position, string actorName, string prefabName, Action callback)
    {
        // An actor already in this place is removed at once, without sliding, together with its
        // activation.
        ExitActor(position, false, null);

        GameObject go = CreateActor(position, actorName, prefabName);
        // A failed load still runs the callback.
        if (go == null)
        {
            if (callback != null)
                callback();
            return;
        }

        StartCoroutine(coMove(go, GetOffscreen(position), GetDest(position), false, callback));
    }

    public void ExitActor(Actor_Positions position, bool move, Action callback)
    {
        GameObject go;
        if (!_dicActor.TryGetValue(position, out go) || go == null)
        {
            if (callback != null)
                callback();
            return;
        }

        // Entries are removed before the slide, so a new actor can enter this place while the old
        // one is leaving.
        _dicActor.Remove(position);
        _dicActivation.Remove(position);

        if (move)
        {
            // Slides from wherever it stands now to off-screen, then destroys it.
            StartCoroutine(coMove(go, go.transform.localPosition, GetOffscreen(position), true, callback));
            return;
        }

        Destroy(go);
        if (callback != null)
            callback();
    }

    /// <summary>
    /// 표정 바꾸기: 같은 자리의 모델을 새 표정 모델로 바꿉니다.
    /// </summary>
    public void ChangeFace(Actor_Positions position, string faceImage)
    {
        GameObject go;
        if (!_dicActor.TryGetValue(position, out go) || go == null)
            return;

        Actor actor = go.GetComponent<Actor>();
        // Keeps the actor name, or falls back to the object's name.
        string actorName = actor != null ? actor.actor_name : go.name;
        Vector3 localPosition = go.transform.localPosition;
        Destroy(go);

        GameObject newActor = CreateActor(position, actorName, faceImage);
        // The new face takes the old model's local position; if the old one was sliding, its move
        // ends once it is destroyed, and the new model stays at the copied spot.
        if (newActor != null)
            newActor.transform.localPosition = localPosition;
    }

    public void SetActivation(Actor_Positions position, SCG_ACTIVATION activation)
    {
        _dicActivation[position] = activation;
    }
}
