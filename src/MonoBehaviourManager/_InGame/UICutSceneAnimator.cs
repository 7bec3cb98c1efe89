/*
 * Animation-event handlers for a cut-in clip: EventTimeScale changes time scale for the span
 * between the clip's EventTimeScale and EventTimeScaleEnd events, and EventHide broadcasts a
 * cut-in hide message.
 */
using UnityEngine;
public class UICutSceneAnimator : MonoBehaviour
{
    [SerializeField]
    private AnimationClip _clip;


    /// <summary>
    /// Searches from the end, so the last event with this function name wins; returns 0 when the
    /// clip is missing or has no such event.
    /// </summary>
    float GetEventTime(string eventName)
    {
        if (_clip == null)
            return 0f;

        int eventCount = _clip.events.Length;
        for (int i = eventCount - 1; i >= 0; --i)
        {
            AnimationEvent animationEvent = _clip.events[i];
            if (animationEvent.functionName.Equals(eventName))
                return animationEvent.time;
        }

        return 0f;
    }

    public void EventTimeScale(float time)
    {
        if (SingleTon<GameManager>.Instance.CurrentSceneType == GlobalDefines.eSceneType.BATTLESTAGE)
        {

            // The duration is the gap between the two events, e.g. 1.5 - 0.5 = 1.0 seconds.
            var sum = GetEventTime("EventTimeScaleEnd");
            sum -= GetEventTime("EventTimeScale");

            // In battle the requested scale is multiplied by the current game speed factor.
            Time.timeScale = time * Common.GameSpeedArray[BattleManager.Instance.GameSpeed];
            SingleTon<TimeScaler>.Instance.Set_ForDuration(time, sum);
        }
        else
        {
            Time.timeScale = time;
        }
    }
    public void EventTimeScaleEnd()
    {
    }

    public void EventHide()
    {
        EventSystem.Handler.Broadcast(new EventSystem.Msg.BattleCutinHide());
    }

}
