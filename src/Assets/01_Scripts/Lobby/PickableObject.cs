/*
 * Decides what a touch picks. Of the hits that accept a pick, the one with the greatest Depth is
 * chosen and gets OnPick. If it allows OtherPick, every active hit that also allows it goes into a
 * shared static list as well. A plain click passes only the clicked object.
 */
using System.Collections.Generic;
using UnityEngine;

public class PickableObject : MonoBehaviour
{
    /// <summary>
    /// One list for all pickables; Pick clears it each time, and subclasses read it through
    /// GetPickList.
    /// </summary>
    private static List<PickableObject> _pickList = new List<PickableObject>();

    // true: the other pickables under the same touch are picked with this one
    public bool OtherPick { get; set; }

    // of the pickables under one touch, the deepest is picked
    public int Depth { get; set; }

    public virtual bool ActivePick()
    {
        return true;
    }

    protected virtual void OnPick()
    {
    }

    protected virtual void OnLongPress(bool show)
    {
    }

    protected List<PickableObject> GetPickList()
    {
        return _pickList;
    }

    protected void ClearPickList()
    {
        _pickList.Clear();
    }

    public static void Pick(List<PickableObject> hits)
    {
        _pickList.Clear();
        PickableObject first = null;
        foreach (PickableObject p in hits)
        {
            // The comparison is strict, so on equal Depth the earlier hit stays chosen.
            if (p.ActivePick() && (first == null || p.Depth > first.Depth))
                first = p;
        }
        // With no acceptable hit, the list is left empty and nothing is picked.
        if (first == null)
            return;
        if (first.OtherPick)
            _pickList.AddRange(hits.FindAll(p => p.OtherPick && p.ActivePick()));
        else
            _pickList.Add(first);
        first.OnPick();
    }

    public void LongPress(bool show)
    {
        if (ActivePick())
            OnLongPress(show);
    }

    void OnClick()
    {
        Pick(new List<PickableObject> { this });
    }
}
