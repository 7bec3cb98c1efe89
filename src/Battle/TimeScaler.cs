/*
 * Restores Time.timeScale to the battle's normal speed after a delay, either at once or ramped
 * over a given time.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 연출용 타임스케일을 정해진 시간 뒤 전투 속도로 되돌립니다.
/// </summary>
public class TimeScaler : SingleTon<TimeScaler>
{
    private float NormalTimeScale
    {
        get
        {
            BattleManager battleManager = MonoSingleton<BattleManager>.GetInstance();
            float defaultTimeScale = battleManager != null ? battleManager.DefalutTimeScale : 1f;
            // The normal scale is the BattleManager default (1 without one) times the chosen speed
            // entry, for example 1 × 2 = 2.
            return defaultTimeScale * Common.GameSpeedArray[GameOption.BattleSpeed];
        }
    }

    public void Set_ForDuration(float timeScale, float duration)
    {
        // Stopping first lets a newer call replace a pending restore.
        StopAllCoroutines();
        StartCoroutine(coRestore(duration, 0f));
    }

    public void Set_ForDuration_Slowly(float timeScale, float duration, float endEffectTime)
    {
        StopAllCoroutines();
        // endEffectTime is the wait and duration is the ramp length.
        StartCoroutine(coRestore(endEffectTime, duration));
    }

    IEnumerator coRestore(float wait, float slowly)
    {
        // WaitForSeconds counts scaled time, so a small timeScale stretches the wait.
        yield return new WaitForSeconds(wait);

        float start = Time.timeScale;
        // Unscaled delta keeps the ramp in real time; with slowly 0.5, t 0.25 reaches halfway.
        for (float t = 0f; t < slowly; t += Time.unscaledDeltaTime)
        {
            Time.timeScale = Mathf.Lerp(start, NormalTimeScale, t / slowly);
            yield return null;
        }

        Time.timeScale = NormalTimeScale;
    }
}
