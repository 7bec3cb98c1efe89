/*
 * Client-side copy of a server quest record. SetData copies each quest field and looks up the
 * quest table row by its key string. The lookup happens only the first time, and the row is kept
 * on later calls.
 */
using UnityEngine;
using System.Collections;
using LO_ClientNetwork;
using System.Collections.Generic;

public class ClientQuestInfo : QuestInfo {
    #region field

    Table_Quest _tableQuest;

    #endregion

    #region Constructor

    public ClientQuestInfo(QuestInfo questInfo)
    {
        SetData(questInfo);
    }
    #endregion

    #region Public methods

    // 서버에서 넘어온 값을 다시 넣어준다.
    public void SetData(QuestInfo questInfo)
    {
        this.UID = questInfo.UID;
        QuestCategory = questInfo.QuestCategory;
        QuestType = questInfo.QuestType;
        QuestSubType = questInfo.QuestSubType;
        QuestKeyString = questInfo.QuestKeyString;
        QuestObjectType = questInfo.QuestObjectType;
        Status = questInfo.Status;
        IngCount = questInfo.IngCount;

        // Fetched only while unset, so a later SetData with a different QuestKeyString keeps the
        // first row.
        if (_tableQuest == null)
            _tableQuest = SingleTon<DataManager>.Instance.GetTableQuest(QuestKeyString);
    }

    #endregion

    #region Private methods   

    #endregion

    #region IEnumerator methods

    #endregion

    #region Get & Set

    public Table_Quest TableQuest
    {
        get { return _tableQuest; }
    }
    #endregion

}
