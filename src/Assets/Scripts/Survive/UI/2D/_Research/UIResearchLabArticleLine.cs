/*
 * Lays out one row of research nodes. All nodes start hidden, and each research placed in the row
 * activates the node at its 1-based Research_Pos_Row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIResearchLabArticleLine : MonoBehaviour
{
    [SerializeField]
    private List<UIResearchLabArticle> _listGoLabArticle;

    void Awake()
    {
        _listGoLabArticle.ForEach(g =>
        {
            g.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Research_Pos_Row 3 picks index 2; a row value of 0 or one above the list count is out of
    /// range. The node is shown and set up, and the node is returned.
    /// </summary>
    public UIResearchLabArticle ActiveResearchLabArticle(Table_Research tableResearch, Action<UIResearchLabArticle> callback)
    {
        UIResearchLabArticle resarchLabArticle = _listGoLabArticle[tableResearch.Research_Pos_Row - 1];
        resarchLabArticle.gameObject.SetActive(true);
        resarchLabArticle.SetCallBack(tableResearch, (t) =>
            {
                callback(t);
            });

        return resarchLabArticle;
    }
}
