/*
 * Runs a creature's death. Entering the state snaps the creature to its idle pose and starts
 * coDie. coDie plays the die animation, makes sure it carries an EventDie animation event, waits
 * for the clip to end, fades the creature out and then removes it through BattleManager. For a
 * character, Enter also drops its favor entry from BattleManager (showing a favor-down UI for
 * non-humanoid bodies) and plays its retire voice. Each death posts a battle log line, using one
 * text key for the player's side and another for enemies.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CreatureState_Die : FSMState<GlobalDefines.eFSM_Creature_State> 
{
    // component
    private Creature _creature;

    public CreatureState_Die()
    { }

    public override void Enter( object param1, object param2, object param3 )
    {
		base.Enter(param1, param2, param3);		

    	// get owner component
    	_creature = GetComponent<Creature>();
		
		// 종료 하기 전에 이동중이면 스탑, 그리고 기본 포즈로
		GetComponentInChildren<CreatureAnimator>().PlayAnimation(GlobalDefines.eAndroidAnimationType.idle01);

		// coDie runs across later frames and uses _creature at its end, so _creature must be
		// assigned before this call.
		StartCoroutine(coDie());

		if (_creature.CreatureType == GlobalDefines.eCreatureType.CHARACTER) 
		{
			Character owner = _creature as Character;
			
			// Only a character that still has a favor entry, and whose body type is not humanoid,
			// gets the favor-down UI. Removing the entry below means the UI cannot appear twice
			// for the same entry.
			if (MonoSingleton<BattleManager>.Instance.FavorPoint.Find(f => f.ActorID == owner.GetAid()) != null)
			{
				if(Common.GetTablePC(owner.GetPcInfo()).ActorBodyType != (int)ACTOR_BODY_TYPE.HUMANOID)
				{
					// The favor-down widget is created at the UI root and pointed at the
					// creature's breast transform, so it is drawn over the body.
					Transform trans = _creature.GetSpecialTransform(GlobalDefines.eCreatureSpecialPositionType._Breast);
					GameObject FavorDown = SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIBattleFavorDown");	
					GameObject obj = NGUITools.AddChildRoot (FavorDown);
					UICreatureSprite uiTarget = obj.GetComponent<UICreatureSprite>();
					uiTarget.SetUI(trans);

					var target = MonoSingleton<BattleManager>.Instance.FavorPoint.Find( f => f.ActorID == owner.GetAid() );
					MonoSingleton<BattleManager>.Instance.FavorPoint.Remove( target );
				}
			}

			// 쥬금! 쥬금! 음성
			GameSoundManager.Instance.PlayVoice( owner.GetPcInfo().Index, GlobalDefines.VOICETYPE.RETIRE, 1.0f, 0, true );			
		}


		// Summons count as the player's side and use text key 645. Every other creature type uses
		// 646.
		if (_creature.CreatureType == GlobalDefines.eCreatureType.CHARACTER || _creature.CreatureType == GlobalDefines.eCreatureType.SUMMON )
		{
			//내 동료 
			EventSystem.Msg.BattleLogText msg = new EventSystem.Msg.BattleLogText( Localization.Format("645", new object[]{ _creature.GetName() }) );
			EventSystem.Handler.Broadcast(msg);
		}
		else
		{
			//적군
			EventSystem.Msg.BattleLogText msg = new EventSystem.Msg.BattleLogText( Localization.Format("646", new object[]{ _creature.GetName() }) );
			EventSystem.Handler.Broadcast(msg);
		}

    }

    public override void Exit () 
    { 
		base.Exit();
    	// Stopping coroutines here ends coDie early if the state is left before the death
    	// finishes, and in that case the creature is never removed.
    	StopAllCoroutines();
    }

	// 이벤트 메씨지
    public override void OnEvent(EventSystem.Msg.Base msg)
    {

    }

    private void RemoveCreature()
    {

    }

    IEnumerator coDie()
    {
		CreatureAnimator animator = GetComponentInChildren<CreatureAnimator>();				
		// The die clip is not played until idle01 is current, so it always starts from the idle
		// pose requested in Enter.
		while (true) { if (animator.GetCurrentAnimType() == GlobalDefines.eAndroidAnimationType.idle01) break; yield return null; }

		animator.PlayAnimation(GlobalDefines.eAndroidAnimationType.die);

		// The clip is checked for an existing EventDie first, so the event is added only when the
		// clip lacks one.
		int dieEventCount = animator.GetEventCount(GlobalDefines.eAndroidAnimationType.die, "EventDie" );

		if ( dieEventCount == 0 )//없으면 여기서 넣어준다 
		{
			float dieAnimLength = animator.GetAnimLength( GlobalDefines.eAndroidAnimationType.die );

			AnimationEvent evt = new AnimationEvent();
			evt.functionName = "EventDie";
			// The added event fires halfway through the clip. For example, a 2.0 s die clip gets
			// EventDie at 1.0 s.
			evt.time = dieAnimLength * 0.5f;

			AnimationClip clip = animator.GetClip(GlobalDefines.eAndroidAnimationType.die);
			clip.AddEvent( evt );

		}

		//애니메이션이 시작되면 SelfEffect는 꺼준다. 애니메이션이 나와야 되기때문에 미리 꺼놓으면 안되고
		//최대한 늦게 꺼줘야 한다.
		animator.HideSelfEffect();
		
		// wait die
		while (true) { if (animator.GetCurrentAnimType() == GlobalDefines.eAndroidAnimationType.die) break; yield return null; }
		
		// check play end animation
        while (true)
        {
		    // When the end is reported, the coroutine waits one more frame before going on to the
		    // fade.
		    if ( animator.EndAnimationDone() )
    	    {                
                yield return null;
                break;
            }

			yield return null;
        }		

        // The removal waits for whatever DieFadeOut returns, so the creature leaves the battle
        // only after its fade has been yielded.
        yield return _creature.DieFadeOut();

		MonoSingleton<BattleManager>.Instance.RemoveCreature(GetComponent<Creature>());   
    }    
    
}
