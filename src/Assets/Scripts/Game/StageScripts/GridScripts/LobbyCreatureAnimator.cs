/*
 * Checks the serialized animation clip fields, mostly for editor use. It reports the first missing
 * required clip by a short name, finds the first assigned clip that the Animator's controller does
 * not contain, and maps an animation type to its clip field. The second and third checks fetch the
 * Animator themselves when _animator is still null, so they also work before Awake has run. All
 * results come straight from the serialized fields, not from the _clips lookup built at runtime.
 */
using UnityEngine;
using System.Linq;
using EventSystem;
using GlobalDefines;

public partial class LobbyCreatureAnimator
{
    /// <summary>
    /// Tests eight required clips in a fixed order and returns the short name of the first one that
    /// is null. For example, with both move and die unassigned it returns "move". An empty string
    /// means all eight are assigned. Idle2, victory, the skill2 in/loop/out parts, hit2 and grabbed
    /// are optional here.
    /// </summary>
    public string AnimEssentialCheck()
    {
        if (_clipIdle1 == null)
        {
            return "idle1";
        }

        if (_clipMove == null)
        {
            return "move";
        }

        if (_clipDie == null)
        {
            return "die";
        }

        if (_clipSkill1 == null)
        {
            return "skill1";
        }

        if (_clipSkill2 == null)
        {
            return "skill2";
        }

        if (_clipHit1 == null)
        {
            return "hit1";
        }

        if (_clipfrontStep == null)
        {
            return "frontStep";
        }

        if (_clipbackStep == null)
        {
            return "backStep";
        }

        return string.Empty;
    }

    public AnimationClip GetSkillAnimClip1()
    {
        return _clipSkill1;
    }

    public AnimationClip GetSkillAnimClip2()
    {
        return _clipSkill2;
    }

    /// <summary>
    /// Walks thirteen clip fields in a fixed order and returns the first assigned clip whose
    /// reference is not among the controller's animationClips. It returns null when every assigned
    /// clip is found. The skill2 in/loop/out clips are not checked. This requires an Animator with
    /// a runtimeAnimatorController on the same GameObject.
    /// </summary>
    public AnimationClip AnimControlCheckInEditor()
    {
        if (_animator == null)
        {
            _animator = GetComponent<Animator>();
        }

        var contorller = _animator.runtimeAnimatorController;

        // UnityEngine.Object converts to false when the field is unassigned, so empty slots are
        // skipped rather than reported as missing from the controller.
        if (_clipIdle1 && contorller.animationClips.Where(p => p == _clipIdle1).ToList().Count == 0)
        {
            return _clipIdle1;
        }

        if (_clipIdle2 && contorller.animationClips.Where(p => p == _clipIdle2).ToList().Count == 0)
        {
            return _clipIdle2;
        }

        if (_clipMove && contorller.animationClips.Where(p => p == _clipMove).ToList().Count == 0)
        {
            return _clipMove;
        }

        if (_clipVictory && contorller.animationClips.Where(p => p == _clipVictory).ToList().Count == 0)
        {
            return _clipVictory;
        }

        if (_clipVictory_Loop && contorller.animationClips.Where(p => p == _clipVictory_Loop).ToList().Count == 0)
        {
            return _clipVictory_Loop;
        }

        if (_clipDie && contorller.animationClips.Where(p => p == _clipDie).ToList().Count == 0)
        {
            return _clipDie;
        }

        if (_clipSkill1 && contorller.animationClips.Where(p => p == _clipSkill1).ToList().Count == 0)
        {
            return _clipSkill1;
        }

        if (_clipSkill2 && contorller.animationClips.Where(p => p == _clipSkill2).ToList().Count == 0)
        {
            return _clipSkill2;
        }

        if (_clipHit1 && contorller.animationClips.Where(p => p == _clipHit1).ToList().Count == 0)
        {
            return _clipHit1;
        }

        if (_clipHit2 && contorller.animationClips.Where(p => p == _clipHit2).ToList().Count == 0)
        {
            return _clipHit2;
        }

        if (_clipfrontStep && contorller.animationClips.Where(p => p == _clipfrontStep).ToList().Count == 0)
        {
            return _clipfrontStep;
        }

        if (_clipbackStep && contorller.animationClips.Where(p => p == _clipbackStep).ToList().Count == 0)
        {
            return _clipbackStep;
        }

        if (_clipGrabbed && contorller.animationClips.Where(p => p == _clipGrabbed).ToList().Count == 0)
        {
            return _clipGrabbed;
        }

        return null;
    }
    /// <summary>
    /// Maps each animation type to its serialized field directly, so it works in the editor where
    /// the Awake-built _clips lookup does not exist yet. Types without a case, such as NONE, return
    /// null, and so does a type whose field is unassigned.
    /// </summary>
    public AnimationClip GetClipInEditor(eAndroidAnimationType animType)
    {
        AnimationClip targetClip = null;

        switch (animType)
        {
            case eAndroidAnimationType.idle01:
                targetClip = _clipIdle1;
                break;
            case eAndroidAnimationType.idle02:
                targetClip = _clipIdle2;
                break;
            case eAndroidAnimationType.move:
                targetClip = _clipMove;
                break;
            case eAndroidAnimationType.skill1:
                targetClip = _clipSkill1;
                break;
            case eAndroidAnimationType.skill2:
                targetClip = _clipSkill2;
                break;
            case eAndroidAnimationType.skill2_in:
                targetClip = _clipSkill2_In;
                break;
            case eAndroidAnimationType.skill2_loop:
                targetClip = _clipSkill2_Loop;
                break;
            case eAndroidAnimationType.skill2_out:
                targetClip = _clipSkill2_Out;
                break;
            case eAndroidAnimationType.victory:
                targetClip = _clipVictory;
                break;
            case eAndroidAnimationType.victory_idle:
                targetClip = _clipVictory_Loop;
                break;
            case eAndroidAnimationType.hit01:
                targetClip = _clipHit1;
                break;
            case eAndroidAnimationType.hit02:
                targetClip = _clipHit2;
                break;
            case eAndroidAnimationType.backstep:
                targetClip = _clipbackStep;
                break;
            case eAndroidAnimationType.frontstep:
                targetClip = _clipfrontStep;
                break;
            case eAndroidAnimationType.die:
                targetClip = _clipDie;
                break;
            case eAndroidAnimationType.grabbed:
                targetClip = _clipGrabbed;
                break;
        }

        if (_animator == null)
        {
            _animator = GetComponent<Animator>();
        }

        var contorller = _animator.runtimeAnimatorController;

        return targetClip;
    }
}
