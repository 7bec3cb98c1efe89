/// <summary>
/// Tree node base: Behave returns a Result each tick, and Reset clears progress.
/// </summary>
public abstract class BehaviourNode
{
    public enum Result
    {
        Success,
        Failure,
        Running,
    }

    public abstract Result Behave(BehaviourState state);

    public virtual void Reset()
    {
    }
}
