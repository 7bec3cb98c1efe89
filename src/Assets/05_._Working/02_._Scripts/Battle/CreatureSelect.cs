/*
 * Pickable component that listens for CreatureGridOff from Start until it is destroyed, and stores
 * a grid index given through SetGridIndex.
 */
using EventSystem.Msg;
using UnityEngine;

public class CreatureSelect : PickableObject, EventSystem.Listener
{
    /// <summary>
    /// Picking does nothing.
    /// </summary>
    int _gridIndex;

    void Start()
    {
        EventSystem.Handler.RegListner(this, EventSystem.eType.CreatureGridOff);
    }

    public void SetGridIndex(int index)
    {
        _gridIndex = index;
    }
    void OnDestroy()
    {
        EventSystem.Handler.RemoveListner(this);
    }

    protected override void OnPick()
    {
    }

    public void OnEvent(EventSystem.Msg.Base msg)
    {
        switch (msg.Type)
        {
            case EventSystem.eType.CreatureGridOff:
                {
                    // Destroy(this) removes only this component, not its GameObject; OnDestroy
                    // then unregisters the listener.
                    Destroy(this);
                    return;
                }
        }
    }
}
