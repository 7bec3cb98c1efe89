/*
 * Sends a LodgingCharacter to a random point and reports Running until it arrives.
 */
using UnityEngine;

public class BTRandomPointMove : BehaviourNode
{
    private const float MOVE_RANGE = 3f;

    private bool _moving = false;

    public override Result Behave(BehaviourState state)
    {
        LodgingCharacter chr = state as LodgingCharacter;
        if (chr == null)
            return Result.Failure;
        if (!_moving)
        {
            // x and y each fall between −3 and 3, with z set to 0.
            Vector3 dest = new Vector3(Random.Range(-MOVE_RANGE, MOVE_RANGE), Random.Range(-MOVE_RANGE, MOVE_RANGE), 0f);
            if (!chr.Move(dest))
                return Result.Failure;
            _moving = true;
            return Result.Running;
        }
        // The node keeps running while the character moves or is out of action.
        if (chr.IsMove() || !chr.IsAction())
            return Result.Running;
        _moving = false;
        return Result.Success;
    }

    public override void Reset()
    {
        _moving = false;
    }
}
