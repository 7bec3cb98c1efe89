/*
 * On click, finds the link at the last touch position in this label and broadcasts BattleLogLink
 * with it parsed as an integer.
 */
using UnityEngine;

public class UIBattleLogLabel : MonoBehaviour {

    void OnClick()
    {
        UILabel label = GetComponent<UILabel>();
        if (label != null)
        {
            string url = label.GetUrlAtPosition(UICamera.lastWorldPosition);
            if (!string.IsNullOrEmpty(url))
            {

                EventSystem.Handler.Broadcast(new EventSystem.Msg.BattleLogLink(int.Parse(url)));
            }
        }
    }
}
