/// <summary>
/// Fails without a LodgingCharacter or an Animator; otherwise it starts the victory animation and
/// succeeds at once, without waiting.
/// </summary>
public class BTVictoryMotion : BehaviourNode
{
    public override Result Behave(BehaviourState state)
    {
        LodgingCharacter chr = state as LodgingCharacter;
        if (chr == null || chr.Animator == null)
            return Result.Failure;
        chr.Animator.PlayAnimation(GlobalDefines.eAndroidAnimationType.victory, true);
        return Result.Success;
    }
}
