using UnityEngine;

// succeeds with the given chance (percent)
public class BTRandomValue : BehaviourNode
{
    private int _percent;

    public BTRandomValue(int percent)
    {
        _percent = percent;
    }

    public override Result Behave(BehaviourState state)
    {
        // Range(0, 100) yields 0–99, so 30 succeeds 30 times in 100; 0 never succeeds.
        return Random.Range(0, 100) < _percent ? Result.Success : Result.Failure;
    }
}
