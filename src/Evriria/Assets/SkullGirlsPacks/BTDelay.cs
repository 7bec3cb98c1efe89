/*
 * Returns Running until _delay seconds have passed since its first tick, then returns Success and
 * rearms itself.
 */
using UnityEngine;

public class BTDelay : BehaviourNode
{
    private float _delay;
    private float _endTime = -1f;

    public BTDelay(float delay = 1f)
    {
        _delay = delay;
    }

    public override Result Behave(BehaviourState state)
    {
        // The first tick of each run fixes the end time.
        if (_endTime < 0f)
            _endTime = Time.time + _delay;
        if (Time.time < _endTime)
            return Result.Running;
        // Rearming here makes the next run wait the full delay again.
        _endTime = -1f;
        return Result.Success;
    }

    public override void Reset()
    {
        _endTime = -1f;
    }
}
