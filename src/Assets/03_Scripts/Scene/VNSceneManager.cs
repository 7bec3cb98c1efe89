using System.Collections;
using UnityEngine;

/// <summary>
/// 대화 씬: 시작 대화를 시작하고, 대화창 터치를 진행 중인 대화의 대사에 넘깁니다.
/// </summary>
public class VNSceneManager : MonoSingleton<VNSceneManager>
{
    public ConversationManager starting_conversation;

    private ConversationManager _curConversation;

    // 대화창이 이벤트를 받을 수 있게 한 프레임 뒤에 시작합니다.
    IEnumerator Start()
    {
        yield return null;

        if (starting_conversation == null)
            yield break;

        _curConversation = starting_conversation;
        _curConversation.Start_Conversation();
    }

    // 터치는 대사를 넘깁니다. 동작 노드(이름 입력)는 대화창이 그 끝에 넘깁니다.
    public void Button_Pressed()
    {
        if (_curConversation != null && _curConversation.running_node is NodeEditorFramework.DialogueNode)
            _curConversation.Button_Pressed();
    }
}
