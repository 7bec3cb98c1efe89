/*
 * Loads each asset kind from Resources under a folder per kind, at bundle/name, and returns null
 * for an empty name or a missing asset. The instantiate helpers place the copy at the parent's
 * origin and can reset its scale. StartLoadBundles reports at once that nothing is to be
 * downloaded. IsAllBundleLoadedComplete returns true only after isConfirmDownload is set, and
 * loads the DataManager tables once per DataManager instance. The async methods wait on
 * AssetBundleManager; for character and novelactor, they take the prefab from Resources instead.
 */
using System;
using System.Collections;
using UnityEngine;
using AssetBundles;

public class ResourceManager : SingleTon<ResourceManager>
{
    private UIProgressBar _barPatch;

    public bool Initialized { get; set; }

    public bool isConfirmDownload { get; set; }

    // 테이블을 읽은 DataManager: 로그아웃으로 새로 만든 DataManager 는 다시 읽습니다.
    private DataManager _tableOwner;

    // 번들 서버가 없으므로 받을 번들은 0개입니다.
    public void StartLoadBundles(UIProgressBar barPatch, Action<bool, int, double> callback)
    {
        _barPatch = barPatch;
        // Cleared so IsAllBundleLoadedComplete stays false until something sets this after the
        // call.
        isConfirmDownload = false;
        // Runs synchronously, before StartLoadBundles returns.
        callback(false, 0, 0);
    }

    public bool IsAllBundleLoadedComplete()
    {
        if (!isConfirmDownload)
            return false;

        // The patch bar is filled only here, once the download is confirmed.
        if (_barPatch != null)
            _barPatch.value = 1f;

        // 번들과 함께 온 테이블(textassets/data.bin)을 읽습니다.
        if (!Initialized || _tableOwner != SingleTon<DataManager>.Instance)
        {
            // Both fields are set before LoadTable runs, so if LoadTable throws, later calls won't
            // retry it for the same DataManager.
            Initialized = true;
            _tableOwner = SingleTon<DataManager>.Instance;
            _tableOwner.LoadTable();
        }
        return true;
    }

    private T Load<T>(string bundle, string name) where T : UnityEngine.Object
    {
        // A null or empty name never reaches Resources.
        if (string.IsNullOrEmpty(name))
            return null;

        // The path is bundle/name; for example, Load<Texture2D>("texture", "x") reads texture/x.
        // The as cast gives null when nothing is found or the asset isn't a T.
        return Resources.Load(bundle + "/" + name, typeof(T)) as T;
    }

    private GameObject InstantiateModel(GameObject prefab, Transform parent, bool resetScale)
    {
        // A null prefab yields null, so every caller passes a missing asset through as null.
        if (prefab == null)
            return null;

        GameObject go = UnityEngine.Object.Instantiate(prefab, parent);
        // Naming the copy after the prefab drops the (Clone) suffix that Unity adds.
        go.name = prefab.name;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        // Without resetScale, the copy keeps the prefab's own scale.
        if (resetScale)
            go.transform.localScale = Vector3.one;
        return go;
    }

    #region UI
    /// <summary>
    /// All three UI prefab loaders share the PrefabLoader cache under mainui/.
    /// </summary>
    public GameObject LoadUIPrefab(string name)
    {
        return PrefabLoader.GetPrefab(name);
    }

    public GameObject LoadUIPrefabObejct(string name)
    {
        return PrefabLoader.GetPrefab(name);
    }

    public GameObject LoadUIPrefabBundle(string name)
    {
        return PrefabLoader.GetPrefab(name);
    }

    public UIAtlas LoadAtlas(string name)
    {
        return Load<UIAtlas>("atlas", name);
    }

    // 전투 로딩 연출 프리팹은 AnimatorAction 을 지닌 프리팹입니다.
    public GameObject LoadBattleLoading(string name)
    {
        AnimatorAction action = Load<AnimatorAction>("battleloading", name);
        // Returns null when there is no prefab or it lacks AnimatorAction; otherwise returns what
        // AddChildRoot makes from the prefab's GameObject.
        return action != null ? NGUITools.AddChildRoot(action.gameObject) : null;
    }
    #endregion

    #region Texture
    public Texture LoadTexture(string name)
    {
        return Load<Texture2D>("texture", name);
    }

    public Texture LoadNoveBgTexture(string name)
    {
        return Load<Texture2D>("novelbg", name);
    }

    public Texture LoadPcInvenTexture(string name)
    {
        return Load<Texture2D>("pcinvenicon", name);
    }

    public Texture LoadPcFormationTexture(string name)
    {
        return Load<Texture2D>("pcformationicon", name);
    }

    public Texture LoadSkillIconTexture(string name)
    {
        return Load<Texture2D>("skillicon", name);
    }

    public Texture LoadTbTexture(string name)
    {
        return Load<Texture2D>("tbaricon", name);
    }

    public Texture LoadDailyTexture(string name)
    {
        return Load<Texture2D>("dailybg", name);
    }

    public Texture LoadEventDungeonTexture(string name)
    {
        return Load<Texture2D>("eventdungeon", name);
    }

    public Texture LoadBuffTexture(string name)
    {
        return Load<Texture2D>("bufficon", name);
    }

    public Texture loadTroopsIcon(string name)
    {
        return Load<Texture2D>("troopsicon", name);
    }

    public void LoadTextureAsync(UITexture texture, string bundle, string name)
    {
        // The coroutine runs on this component, not on the texture's object.
        StartCoroutine(coLoadTexture(texture, bundle, name));
    }

    private IEnumerator coLoadTexture(UITexture texture, string bundle, string name)
    {
        AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(bundle, name, typeof(Texture2D));
        // With no request, the texture keeps its current image.
        if (request == null)
            yield break;

        yield return request;

        // Checked after the wait because the UITexture may have been destroyed during the load.
        if (texture != null)
            texture.mainTexture = request.GetAsset<Texture2D>();
    }
    #endregion

    #region Sound / Text
    public AudioClip LoadAudioClipUI(string name)
    {
        return Load<AudioClip>("uisound", name);
    }

    /// <summary>
    /// Argument order is (name, bundle), the reverse of Load's.
    /// </summary>
    public TextAsset LoadTextAsset(string name, string bundle)
    {
        return Load<TextAsset>(bundle, name);
    }
    #endregion

    #region Model / Effect
    public GameObject LoadCharacter(string name, Transform parent, bool resetScale)
    {
        return InstantiateModel(LoadCharacterModel(name), parent, resetScale);
    }

    // 캐릭터 모델 프리팹은 CreatureSpecialPosition 과 CreatureAnimator 를 지닙니다.
    private GameObject LoadCharacterModel(string name)
    {
        CreatureSpecialPosition model = Load<CreatureSpecialPosition>("character", name);
        if (model == null)
            return null;
        // Adds the component to the loaded prefab itself, so copies made afterwards carry it; the
        // check keeps it from being added twice.
        if (model.GetComponent<CreatureAnimator>() == null)
            model.gameObject.AddComponent<CreatureAnimator>();
        return model.gameObject;
    }

    public GameObject LoadCharacter2D(string name, Transform parent, bool resetScale = false)
    {
        return InstantiateModel(LoadNovelActor(name), parent, resetScale);
    }

    // 2D 캐릭터 프리팹은 Actor 와 터치용 BoxCollider 를 지닌 프리팹입니다.
    public GameObject LoadNovelActor(string name)
    {
        Actor actor = Load<Actor>("novelactor", name);
        // Same as for characters: the collider goes onto the prefab once, and every copy gets it.
        if (actor != null && actor.GetComponent<BoxCollider>() == null)
            actor.gameObject.AddComponent<BoxCollider>();
        return actor != null ? actor.gameObject : null;
    }

    public string LoadNovelActorName(string name)
    {
        Actor actor = Load<Actor>("novelactor", name);
        // Falls back to the given name when the prefab is missing or its actor_name is empty.
        if (actor == null || string.IsNullOrEmpty(actor.actor_name))
            return name;
        return actor.actor_name;
    }

    public GameObject LoadNovelAddEffect(string name)
    {
        return Load<GameObject>("noveleffect", name);
    }

    public GameObject LoadLobbyBgModel(string name, Transform parent, bool resetScale)
    {
        return InstantiateModel(Load<GameObject>("lobbybg", name), parent, resetScale);
    }

    public GameObject LoadHospital(string name, Transform parent)
    {
        return InstantiateModel(Load<GameObject>("hospital", name), parent, false);
    }

    public GameObject LoadWorldMapBGPrefab(string name, Transform parent)
    {
        return InstantiateModel(Load<GameObject>("worldmapbg", name), parent, false);
    }

    public GameObject LoadFxEffectPrefab(string name)
    {
        return Load<GameObject>("fxeffect", name);
    }

    public GameObject LoadBulletEffectPrefab(string name)
    {
        return Load<GameObject>("bulleteffect", name);
    }

    private GameObject BundleAsset(AssetBundleLoadAssetOperation request, string bundle, string name)
    {
        // For novelactor and character, the request serves only as a wait; the prefab comes from
        // Resources with its components added.
        if (bundle == "novelactor")
            return LoadNovelActor(name);
        return bundle == "character" ? LoadCharacterModel(name) : request.GetAsset<GameObject>();
    }

    public IEnumerator InstantiateGameObjectAsync(string bundle, string name, Transform parent, bool resetScale)
    {
        AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(bundle, name, typeof(GameObject));
        // Returns with no object and no error when the request can't be made; a missing asset ends
        // the same way through InstantiateModel.
        if (request == null)
            yield break;

        yield return request;

        InstantiateModel(BundleAsset(request, bundle, name), parent, resetScale);
    }

    public IEnumerator InstantiateGameObjectAsyncCallback(string bundle, string name, Transform parent, Action<GameObject> callback = null)
    {
        AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(bundle, name, typeof(GameObject));
        if (request == null)
            yield break;

        yield return request;

        // Scale is never reset on this path.
        GameObject go = InstantiateModel(BundleAsset(request, bundle, name), parent, false);
        // On failure the callback isn't called at all, so callers can't wait on it to learn of an
        // error.
        if (go != null && callback != null)
            callback(go);
    }
    #endregion
}
