using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using NodeEditorFramework;

/// <summary>
/// 대화 진행: 자식 노드를 순서대로 실행합니다. 노드의 NextKey 가 있으면 그 key 의 첫 노드로 이어집니다.
/// </summary>
public class ConversationManager : MonoSingleton<ConversationManager>
{
    public List<Node> all_nodes = new List<Node>();
    public int cur_node;
    public bool destroy_when_finished;
    public System.Action callbackFinish;

    private Node _runNode;
    private bool _finished;
    // 고른 선택지의 행선지: 선택지 줄(같은 key)의 남은 노드(이름 입력)가 끝난 뒤에 갑니다.
    private int _choiceDest = -1;

    public Node running_node { get { return _runNode; } }

    public void Start_Conversation()
    {
        all_nodes = new List<Node>(GetComponentsInChildren<Node>());
        for (int i = 0; i < all_nodes.Count; ++i)
            all_nodes[i].nodeCount = i;

        cur_node = 0;
        _choiceDest = -1;
        _finished = false;
        Run_Next();
    }

    private void Run_Next()
    {
        if (_finished)
            return;

        if (cur_node >= all_nodes.Count)
        {
            Finish_Conversation();
            return;
        }

        _runNode = all_nodes[cur_node];
        cur_node = _runNode.nodeCount + 1;
        _runNode.Run_Node();
    }

    public void Node_Finished(Node node)
    {
        if (node != _runNode)
            return;
        _runNode = null;

        // 고른 선택지가 cur_node 를 옮겼으면, 그 행선지로는 선택지 줄(같은 key)의 남은 노드가 끝난 뒤에 갑니다.
        int following = node.nodeCount + 1;
        if (cur_node != following)
        {
            _choiceDest = cur_node;
            cur_node = following;
        }

        // 줄이 끝나면 고른 행선지로, 없으면 NextKey 로 이어집니다. 빈 NextKey 는 대화의 끝입니다.
        bool rowGoesOn = following < all_nodes.Count && all_nodes[following].key == node.key;
        if (!rowGoesOn && _choiceDest >= 0)
        {
            cur_node = _choiceDest;
            _choiceDest = -1;
        }
        else if (!rowGoesOn && node.NextKey != null)
        {
            Node next = all_nodes.Find(n => n.key == node.NextKey);
            if (next != null)
                cur_node = next.nodeCount;
            else if (node.NextKey.Length == 0)
                cur_node = all_nodes.Count;
        }

        Run_Next();
    }

    /// <summary>
    /// 이미 답한 선택지: 그 줄(같은 key)의 남은 노드를 건너 줄의 NextKey 로 갑니다.
    /// </summary>
    public void Skip_Row(Node node)
    {
        if (node != _runNode)
            return;

        while (node.nodeCount + 1 < all_nodes.Count && all_nodes[node.nodeCount + 1].key == node.key)
            node = all_nodes[node.nodeCount + 1];
        _runNode = node;
        cur_node = node.nodeCount + 1;
        Node_Finished(node);
    }

    public void Button_Pressed()
    {
        if (_runNode != null)
            _runNode.Button_Pressed();
    }

    public void Finish_Conversation()
    {
        if (_finished)
            return;
        _finished = true;
        _runNode = null;

        if (callbackFinish != null)
        {
            System.Action callback = callbackFinish;
            callbackFinish = null;
            callback();
        }
        else if (SceneManager.GetActiveScene().name == "Scene_DialogNovel")
        {
            LeaveDialogScene();
        }

        if (destroy_when_finished)
            Destroy(gameObject);
    }

    /// <summary>
    /// 컷신이 끝나면 컷신을 부른 곳(GameManager.CutsceneName)으로 갑니다.
    /// PC 스토리의 대화는 숙소로 돌아가며, 처음 읽은 스토리는 읽음을 알리고 그 답(DataManager)이 숙소로 보냅니다.
    /// </summary>
    private void LeaveDialogScene()
    {
        GameManager gameManager = SingleTon<GameManager>.Instance;
        DataManager dataManager = SingleTon<DataManager>.Instance;
        Table_PCStory story = gameManager.CurrentPCStory;
        string scene = gameManager.CutsceneName;
        if (story != null && (gameManager.CutsceneIndex == story.StartStoryDialog || gameManager.CutsceneIndex == story.EndStoryDialog))
        {
            if (dataManager.IsStoryIng(story.StoryNo) && !dataManager.IsPCStoryRead(story.StoryNo))
            {
                LO_ClientNetwork.C2WPacket.Send_C2W_STORY_READ(dataManager.AccessToken, dataManager.WID, story.StoryNo);
                return;
            }
            scene = "Scene_Lodging";
        }

        if (string.IsNullOrEmpty(scene))
            return;

        if (scene == "Scene_StageBattle")
            gameManager.BattleLoadeScene(scene, GlobalDefines.eBattleLoadingType.LobbyOutScreen, false);
        else
            EventSystem.Handler.Broadcast(new EventSystem.Msg.SceneChange(scene, true));
    }
}
