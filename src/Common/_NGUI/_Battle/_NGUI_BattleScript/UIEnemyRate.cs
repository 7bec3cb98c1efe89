/*
 * Fills the hit-rate and defense panel shown over a target during skill confirmation, then places
 * it. Real numbers appear only when the account level reaches the target's info level and the
 * selected character has a readied skill; a level that is too low shows "??". ENEMY_GRID skills
 * place the panel at the target's grid line, and all other skills place it at the creature's
 * skill-confirm point.
 */
using UnityEngine;
using LO_ClientNetwork;

public class UIEnemyRate : MonoBehaviour {

	[SerializeField]
	UILabel _lblSelectEnemyDef;
	
	[SerializeField]
	UILabel _lblSelectEnemyHitRate;
	
	
	Creature _creature;
	Transform _trans;
	
	public void Start()
	{
		_trans = transform;
	}

    public void SetEnemyRateInfo(Enemy target, LineData lineData)
	{
        _creature = target;
		
		UserInfo user = SingleTon<DataManager>.Instance.GetUserInfo();
		
		
		
		
		if (user.AccountLevel >= target.GetInfoAccLevel())
		{
			// When the level check passes but no skill is readied, both labels keep whatever text
			// they already had.
			if (MonoSingleton<BattleManager>.Instance.SelectCharacter && MonoSingleton<BattleManager>.Instance.SelectCharacter.ReadyTableSkill != null)
			{
				float atkPc = MonoSingleton<BattleManager>.Instance.SelectCharacter.PC.GetfloatAttr(VALUE_TYPE.RATE, ACTOR_ATTR_TYPE.APPLY);
				double accuracy = MonoSingleton<BattleManager>.Instance.SelectCharacter.ReadyTableSkillLevel.Accuracy;//스킬 명중률
				float evade = target.GetAttr(VALUE_TYPE.RATE, ACTOR_ATTR_TYPE.EVADE);//회피력
				// Hit rate is (attacker rate + skill accuracy - target evade) x 100, cut to an
				// int; for example 0.9 + 0.1 - 0.25 gives "75%".
				_lblSelectEnemyHitRate.text = (int)((atkPc + accuracy-evade)*100) + "%";
				float def = target.GetAttr(VALUE_TYPE.ABS, ACTOR_ATTR_TYPE.DEF);//방어력
				_lblSelectEnemyDef.text = def.ToString();
			}
		}
		else
		{
			_lblSelectEnemyHitRate.text = "??%";
			_lblSelectEnemyDef.text = "??";
		}
		
		
		
		// Falls back to ENEMY when nothing is readied, so the panel then follows the creature.
		TARGET_TYPE targetType = TARGET_TYPE.ENEMY;
		
		if (MonoSingleton<BattleManager>.Instance.SelectCharacter != null
		    && MonoSingleton<BattleManager>.Instance.SelectCharacter.ReadyTableSkill != null
		    )
		{
			targetType = (TARGET_TYPE)MonoSingleton<BattleManager>.Instance.SelectCharacter.ReadyTableSkill.TargetType;
		}

		

		if (targetType == TARGET_TYPE.ENEMY_GRID)
		{
			
			if (lineData != null)
			{
				Vector3 viewPos = NGUIMath.WorldToLocalPoint(lineData.transform.position, Camera.main, UICamera.mainCamera, transform);
				// Depth is zeroed so the panel sits on the UI plane.
				viewPos.z = 0f;
				transform.localPosition = viewPos;
			}
			
		}
		else
		{
            if (_creature != null)
            {
                Common.SetViewPoint(_creature.GetSpecialPos(GlobalDefines.eCreatureSpecialPositionType._skillconfirm), transform);
            }
		}
	}

    void Update()
    {
    }
}
