// the next action only while idle
public class BTActionCheck : BehaviourNode
{
    /// <summary>
    /// Succeeds only when the state is a FormationCharacter with an Animator whose current
    /// animation type is idle01; anything else fails.
    /// </summary>
    public override Result Behave(BehaviourState state)
    {
        FormationCharacter chr = state as FormationCharacter;
        if (chr == null || chr.Animator == null)
            return Result.Failure;
        return chr.Animator.GetCurrentAnimType() == GlobalDefines.eAndroidAnimationType.idle01 ? Result.Success : Result.Failure;
    }
}
