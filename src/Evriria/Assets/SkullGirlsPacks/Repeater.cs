/// <summary>
/// Ticks its child and always reports Running; whenever the child finishes, it resets the child so
/// the next tick restarts it.
/// </summary>
public class Repeater : BehaviourNode
{
    private BehaviourNode _child;

    public Repeater(BehaviourNode child)
    {
        _child = child;
    }

    public override Result Behave(BehaviourState state)
    {
        if (_child.Behave(state) != Result.Running)
            _child.Reset();
        return Result.Running;
    }

    public override void Reset()
    {
        _child.Reset();
    }
}
