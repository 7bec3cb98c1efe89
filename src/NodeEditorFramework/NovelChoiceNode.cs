using System.Collections.Generic;

namespace NodeEditorFramework
{
    /// <summary>
    /// 선택지: 대화창이 고른 쪽의 노드로 cur_node 를 옮긴 뒤 끝납니다.
    /// DirectFinish(이미 답한 이름)는 묻지 않고 선택지 줄의 남은 노드(이름 입력)도 건너뜁니다.
    /// </summary>
    public class NovelChoiceNode : Node
    {
        public List<string> choiceName;
        public List<string> choiceDest;
        /// <summary>
        /// Starts empty so a choice without end actions still sends a list.
        /// </summary>
        public List<int> choiceEndAction = new List<int>();
        public bool DirectFinish;

        public override void Run_Node()
        {
            if (DirectFinish)
            {
                // Returns without Finish_Node; Skip_Row decides what runs next. Needs a
                // ConversationManager parent.
                GetComponentInParent<ConversationManager>().Skip_Row(this);
                return;
            }

            EventSystem.Handler.Broadcast(new EventSystem.Msg.NovelChocie(choiceName, choiceDest, choiceEndAction, Finish_Node));
        }
    }
}
