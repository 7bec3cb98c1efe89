/*
 * Loading screen that starts an asynchronous scene load held back from activating, then loads
 * every prefab in the "mainui" asset bundle into PrefabLoader while reporting progress. Progress
 * is the sum of loaded UI assets and finished creature loads divided by the sum of their expected
 * counts, and it is shown both as a percentage label and as a bar. The scene is allowed to
 * activate once those counts meet, or when the server reports that entering the stage succeeded.
 * The counters and m_asyncs are shared between the Start coroutine, Update and the packet handler.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LO_ClientNetwork;

using AssetBundles;
public class Panel_AfterLoading : MonoBehaviour
{
    bool m_bSceneLoadComplete = false;

    public UILabel m_labelLoadingStep;
    public UIProgressBar m_sprLoadingBar;

    float m_fStepLoading = 0f;
    float m_fNowStepLoading = 0f;

    bool m_bInitData = false;

    AsyncOperation m_asyncs = null;

    int _creatureMaxCount = 0;
    int _creatureCurCount = 0;
    int _uiMaxCount = 0;
    int _nProCount = 0;

    public float GetLoadingStep()
    {
        return m_fStepLoading;
    }
    List<AssetBundleLoadAssetOperation> asyncsUI = new List<AssetBundleLoadAssetOperation>();
    List<AssetBundleLoadAssetOperation> editorUI = new List<AssetBundleLoadAssetOperation>();
    List<AssetBundleLoadAssetOperation> asyncsCreature = new List<AssetBundleLoadAssetOperation>();

    List<AssetBundleLoadAssetOperation> logTest = new List<AssetBundleLoadAssetOperation>();

    void Awake()
    {
        // Listeners are registered in Awake, before Start begins loading, so a stage-entry reply
        // cannot arrive unheard; OnDestroy removes them.
        EventManager.BattleStartListening(this, (int)PACKET.S2C_STAGE_RESOURCE_LOADING_STATE, HandlePakcetLoadingStage);
        EventManager.BattleStartListening(this, (int)PACKET.S2C_ENTER_STAGE_SUCCESS, HandlePakcetEnterStageSuccess);
    }

    private void HandlePakcetEnterStageSuccess(IPacketHandler obj)
    {
        S2C_ENTER_STAGE_SUCCESS handler = obj as S2C_ENTER_STAGE_SUCCESS;

        // Depends on LoadStart having created m_asyncs. Letting the scene activate here bypasses
        // the asset counters.
        m_asyncs.allowSceneActivation = true;
    }

    private void HandlePakcetLoadingStage(IPacketHandler obj)
    {
        S2C_STAGE_RESOURCE_LOADING_STATE handler = obj as S2C_STAGE_RESOURCE_LOADING_STATE;
    }

    IEnumerator Start()
    {
        // Unity runs a started coroutine up to its first yield immediately. This chain therefore
        // reaches LoadStart's LoadSceneAsync and assigns m_asyncs before the bundle loop below
        // runs.
        StartCoroutine(LoadBaseDataStart());


        string error;

        LoadedAssetBundle uibundle = AssetBundleManager.GetLoadedAssetBundle("mainui", out error);
        float time = 0f;
        if (uibundle != null)
        {
            string[] allFile = uibundle.m_AssetBundle.GetAllAssetNames();
            _uiMaxCount = allFile.Length;
            for (int i = 0; i < allFile.Length; i++)
            {
                string fileName = System.IO.Path.GetFileName(allFile[i]);
                GameObject temp = uibundle.m_AssetBundle.LoadAsset<GameObject>(fileName);
                PrefabLoader.AddPrefab(temp.name, temp);
                ++_nProCount;
                // For example, 30 of 120 UI assets and no creatures gives (30+0)/(120+0) = 0.25,
                // shown as "25%".
                m_labelLoadingStep.text = (int)(((float)(_nProCount + _creatureCurCount) / (float)(_uiMaxCount + _creatureMaxCount)) * 100) + "%";
                m_sprLoadingBar.Set(((float)(_nProCount + _creatureCurCount) / (float)(_uiMaxCount + _creatureMaxCount)), true);
                // Time.deltaTime stays the same within a frame, so this adds it once per asset;
                // with a deltaTime of 0.02 the loop yields one frame after about every 50 assets.
                time += Time.deltaTime;
                if (time >= 1f)
                {
                    time = 0f;
                    yield return null;
                }
                // When the last expected asset is counted, activation is allowed; m_asyncs stays
                // null when no scene was requested, so that case skips this.
                if (_uiMaxCount + _creatureMaxCount == _nProCount + _creatureCurCount && m_asyncs != null)
                {
                    m_asyncs.allowSceneActivation = true;
                }

            }
        }

        yield return null;
    }

    IEnumerator LoadStart()
    {
        string strReqSceneName = SingleTon<GameManager>.Instance.ReqSceneName;
        if (null != strReqSceneName)
        {
            // With activation disabled, Unity finishes loading but does not switch scenes until
            // allowSceneActivation is set true by the asset counter check or the stage-success
            // packet.
            m_asyncs = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(strReqSceneName);
            m_asyncs.allowSceneActivation = false;

            // Yielding an AsyncOperation suspends until it is done, and it cannot be done while
            // activation is held back.
            yield return m_asyncs;

            while (!m_asyncs.isDone)
            {
                m_fStepLoading = m_asyncs.progress;
                yield return null;
            }
            m_bSceneLoadComplete = true;
        }
        yield return null;
    }

    IEnumerator LoadBaseDataStart()
    {
        StartCoroutine(LoadStart());



        yield return null;
    }
    void Update()
    {
        // While UI operations are pending, the creature count is rebuilt from zero each frame by
        // counting finished operations, and each finished asset is handed to CreaturePool.
        if (asyncsUI != null && asyncsUI.Count > 0)
        {
            m_sprLoadingBar.gameObject.SetActive(true);

            if (asyncsCreature.Count > 0)
            {
                _creatureCurCount = 0;
            }
            for (int i = 0; i < asyncsCreature.Count; i++)
            {
                AssetBundleLoadAssetOperation value = asyncsCreature[i];
                if (value != null && value.IsDone())
                {
                    _creatureCurCount++;
                    GameObject obj = value.GetAsset<GameObject>();
                    SingleTon<CreaturePool>.Instance.AddPool(obj);
                }
            }
        }
        else if (editorUI != null && editorUI.Count > 0)
        {
            m_sprLoadingBar.gameObject.SetActive(true);
        }

        // The label and bar are refreshed every frame with the same ratio that Start uses.
        m_labelLoadingStep.text = (int)(((float)(_nProCount + _creatureCurCount) / (float)(_uiMaxCount + _creatureMaxCount)) * 100) + "%";
        m_sprLoadingBar.Set(((float)(_nProCount + _creatureCurCount) / (float)(_uiMaxCount + _creatureMaxCount)), true);

        if (_uiMaxCount + _creatureMaxCount == _nProCount + _creatureCurCount && m_asyncs != null)
        {
            m_asyncs.allowSceneActivation = true;
        }
    }

    void OnDestroy()
    {
        logTest = null;
        EventManager.StopListening(this);
    }
}
