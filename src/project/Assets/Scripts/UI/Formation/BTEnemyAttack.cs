/// <summary>
/// A behaviour node that plays the animation type fixed at construction on a FormationCharacter's
/// Animator and succeeds at once, without waiting. It fails when there is no FormationCharacter or
/// no Animator.
/// </summary>
public class BTEnemyAttack : BehaviourNode
{
    private GlobalDefines.eAndroidAnimationType _skillType;

    public BTEnemyAttack(GlobalDefines.eAndroidAnimationType skillType)
    {
        _skillType = skillType;
    }

    public override Result Behave(BehaviourState state)
    {
        FormationCharacter chr = state as FormationCharacter;
        if (chr == null || chr.Animator == null)
            return Result.Failure;
        chr.Animator.PlayAnimation(_skillType, true);
        return Result.Success;
    }
}
