/*
 * Shakes this object's local position around the spot it had when Shake was called. The shake
 * stops when either the duration or the amount reaches zero.
 */
using UnityEngine;

/// <summary>
/// 카메라 흔들기 (붙인 오브젝트를 흔들고 끝나면 제자리로 돌린 뒤 스스로 지웁니다)
/// </summary>
public class CameraShake : MonoBehaviour
{
    private Vector3 _originPosition;
    private float _duration;
    private float _amount;
    private float _decrease;

    public void Shake(float duration, float amount, float decrease)
    {
        _originPosition = transform.localPosition;
        _duration = duration;
        _amount = amount;
        _decrease = decrease;
    }

    void Update()
    {
        // An amount of 0.5 decreasing by 1 per second ends after 0.5 s, even with a duration of 2.
        if (_duration > 0f && _amount > 0f)
        {
            transform.localPosition = _originPosition + Random.insideUnitSphere * _amount;
            _duration -= Time.deltaTime;
            _amount -= _decrease * Time.deltaTime;
            return;
        }

        // Shake must run before the first Update; with zero duration, Update resets the position
        // at once and removes the component.
        transform.localPosition = _originPosition;
        Destroy(this);
    }
}
