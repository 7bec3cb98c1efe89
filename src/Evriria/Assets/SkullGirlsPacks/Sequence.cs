/// <summary>
/// Runs its children in order, keeping the current position between ticks. It stops at the first
/// Running child and fails on the first failure. With no children it succeeds immediately.
/// </summary>
public class Sequence : BehaviourNode
{
    private string _name;
    private BehaviourNode[] _children;
    private int _current = 0;

    public Sequence(string name, params BehaviourNode[] children)
    {
        _name = name;
        _children = children;
    }

    public override Result Behave(BehaviourState state)
    {
        // Children that finish at once are passed through within the same tick.
        while (_current < _children.Length)
        {
            Result result = _children[_current].Behave(state);
            if (result == Result.Running)
                return result;
            if (result == Result.Failure)
            {
                // Both failure and completion reset the position, so the next run starts from the
                // first child.
                Reset();
                return result;
            }
            _current++;
        }
        Reset();
        return Result.Success;
    }

    public override void Reset()
    {
        _current = 0;
        foreach (BehaviourNode child in _children)
            child.Reset();
    }

    public override string ToString()
    {
        // The name given at construction labels the node.
        return _name;
    }
}
