/*
 * Plays a PC reward reveal. Start binds a render texture to the model camera and UI texture, waits
 * out the opening animation, then loops. After three seconds, ChaGet shows the PC passed earlier
 * to GetPc. In auto battle the panel closes and destroys itself; otherwise touch objects appear
 * and OnBtnTouch runs the same close sequence.
 */
using UnityEngine;
using System.Collections;
using LO_ClientNetwork;

public class Panel_RewardCha : Panel_Base
{
	[SerializeField] Animator _animator;
	[SerializeField] Animator _rankAnimator;
	[SerializeField] UITexture _texPcIcon;
	[SerializeField] UILabel _lblName;
	[SerializeField] UILabel _lblTalk;
	[SerializeField] UISprite _sprGrade;
	[SerializeField] Camera _cameraModel;
	[SerializeField] RewardChaAnimator _RewardChaAnimator;
	[SerializeField] GameObject[] _goTouch;
	AudioSource _audioFind;

	Table_PC _tablePC;
	RenderTexture _pcRenderTexture;
	System.Action _callbackDestroy;

	LO_ClientNetwork.GiveRewardPCInfo _giveRewardPCInfo;

	IEnumerator Start()
	{
		_pcRenderTexture = Resources.Load("Texture/CharacterRenderTexture_Left", typeof(RenderTexture)) as RenderTexture;
		_cameraModel.targetTexture = _pcRenderTexture;
		_texPcIcon.mainTexture = _pcRenderTexture;

		Show(true, false, false);

		yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(_animator.GetCurrentAnimatorStateInfo(0).length);

		_animator.SetTrigger("chaloop");

		yield return new WaitForSeconds(3f);

		ChaGet();

		yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(_animator.GetCurrentAnimatorStateInfo(0).length);

		if(GameOption.BattleAuto)
		{
			Remove();
			yield return new WaitForEndOfFrame();
			yield return new WaitForSeconds(_animator.GetCurrentAnimatorStateInfo(0).length);
			InovkeDetroy();
		}
		else
		{
			foreach(GameObject go in _goTouch)
			{
				go.SetActive(true);
			}
		}
	}

    /// <summary>
    /// Touch objects stay hidden until Start finishes the reveal, and they only appear outside auto
    /// battle.
    /// </summary>
    private void OnEnable()
    {
        foreach (GameObject go in _goTouch)
        {
            go.SetActive(false);
        }
    }

    public void PlaySound(string clipName)
	{
		_audioFind = GameSoundManager.Instance.PlaySFXUI(SingleTon<ResourceManager>.Instance.LoadAudioClipUI(clipName), 1f);
		// The sound is set to loop.
		_audioFind.loop = true;
	}

	IEnumerator coRemove()
	{
		Remove();
		yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(_animator.GetCurrentAnimatorStateInfo(0).length);
		InovkeDetroy();
	}

	protected override void OnDestroy()
	{
		_pcRenderTexture = null;
	}

	public void SetCallBack(System.Action callbackDestroy)
	{
		_callbackDestroy = callbackDestroy;
	}

	public void GetPcLoop()
	{
		_animator.SetTrigger("chaloop");
	}

	public void GetPc(LO_ClientNetwork.GiveRewardPCInfo getPcInfo)
	{
		_giveRewardPCInfo = getPcInfo;
	}

	/// <summary>
	/// Relies on GetPc having set _giveRewardPCInfo before Start reaches this point, which is the
	/// opening animation length plus three seconds. Loads the name, dialog line, grade sprite and
	/// 2D model under the model camera.
	/// </summary>
	void ChaGet()
	{
		_tablePC = SingleTon<DataManager>.Instance.GetTablePC(_giveRewardPCInfo.PCKeyString);
		_lblName.text = _tablePC.Name;
		_lblTalk.text = _tablePC.DialogJoin;
		_sprGrade.spriteName = Common.GetGradeSpriteName(null, (ROLE_TYPE)_tablePC.RoleType, _giveRewardPCInfo.Grade);
		SingleTon<ResourceManager>.Instance.LoadCharacter2D(_tablePC.PC2DModelID, _cameraModel.transform);

		_animator.SetTrigger("chaget");

		_RewardChaAnimator.TablePC = _tablePC;
	}

	public void Remove()
	{
		_animator.SetTrigger("chaclose");
	}

	public void OnBtnTouch()
	{
		StartCoroutine(coRemove());
	}

	/// <summary>
	/// The callback runs at most once and is cleared before the panel is destroyed.
	/// </summary>
	public void InovkeDetroy()
	{
		if(_callbackDestroy != null)
		{
			_callbackDestroy();
			_callbackDestroy = null;
		}
		Destroy(gameObject);
	}
}
