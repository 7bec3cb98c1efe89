using UnityEngine;

namespace NodeEditorFramework
{
    /// <summary>
    /// 대화 노드: ConversationManager 오브젝트 아래 순서대로 놓이고, 차례가 되면 Run_Node, 끝나면 Finish_Node
    /// </summary>
    public class Node : MonoBehaviour
    {
        public string key;
        public string NextKey;
        public int nodeCount;

        /// <summary>
        /// The base behaviour finishes at once; overrides that wait must not call it.
        /// </summary>
        public virtual void Run_Node()
        {
            Finish_Node();
        }

        public virtual void Button_Pressed()
        {
        }

        public void Finish_Node()
        {
            // Found anew on each call; a node outside a ConversationManager finishes without
            // effect.
            ConversationManager conversation = GetComponentInParent<ConversationManager>();
            if (conversation != null)
                conversation.Node_Finished(this);
        }
    }
}
