/*
 * Shows the result screen for a newly created character. SetResultPC must run first: it loads the
 * client PC data, fills the labels and rank sprites, loads the 2D character under the render
 * camera, and registers callbacks on the EveryOneAnimator. Start then sends that camera into a
 * render texture shown on the UI texture, and fires the grade's animation trigger and sound.
 * Animation events move transforms and play the join voice, and at the end switch to the loop
 * state and show the touch button. EffectSkip jumps straight to that end state. OnDestroy clears
 * the sequence flag and advances the character-complete tutorial.
 */
using System.Collections.Generic;
using UnityEngine;
using LO_ClientNetwork;

public class Panel_AndroidCreateResult : Panel_Base
{
	/// <summary>
	/// One object that an animation event slides from its own position to _target over _time
	/// seconds.
	/// </summary>
	[System.Serializable]
	public class MoveTransform
	{
		public Transform _owenr;
		public Transform _target;

		public float _time;
	}


	RenderTexture _pcRenderTexture = null;

	[SerializeField]
	Camera _targetCamera = null;
	[SerializeField]
	UITexture _texAndroid;
	[SerializeField]
	List<MoveTransform>		_listMoveTransform = new List<MoveTransform>();
	[SerializeField]
	UILabel[] _lblPCName;
	[SerializeField]
	UILabel _lblEpicRole;
	[SerializeField]
	UILabel _lblBotRole;
	[SerializeField]
	UILabel _lblTalk;
	[SerializeField]
	UISprite _sprRank;
	[SerializeField]
	UISprite _sprRankGlow;

	[SerializeField]
	EveryOneAnimator _everyOneAnimator = null;
	[SerializeField]
	Animator _animator = null;

	[SerializeField]
	GameObject _step2;

	[SerializeField]
	GameObject _btnTouch = null;

	Actor actor;

	Table_PC  _tablePc = null;
	ClientPcInfo	_cPcInfo;

	/// <summary>
	/// Both arrays are indexed by grade minus 2 in Start, so grade 4 gives index 2, which selects
	/// "S_Rank" and "generate_S".
	/// </summary>
	string[] anim_Trigger = new string[] { "B_Rank", "A_Rank", "S_Rank", "SS_Rank" };
	string[] gradeSound = new string[] { "generate_A", "generate_B", "generate_S", "generate_SS" };

	public override void Start()
	{
		Show(true, false, false);
		// Stays set while the panel lives and is cleared in OnDestroy.
		KeyListener.GetClass().isPlaySequence = true;
		_pcRenderTexture = Resources.Load("Texture/CharacterRenderTexture_Left", typeof(RenderTexture)) as RenderTexture;
		// The camera and the UI texture share one render texture, so whatever the camera sees
		// appears inside the panel.
		_targetCamera.targetTexture = _pcRenderTexture;
		_texAndroid.mainTexture = _pcRenderTexture;

		// Reads _cPcInfo set by SetResultPC. Only grades 2 to 5 map into the four-entry arrays.
		int _gIndex = _cPcInfo.Grade - 2;
		_animator.SetTrigger(anim_Trigger[_gIndex]);
		GameSoundManager.Instance.PlaySFXUI(SingleTon<ResourceManager>.Instance.LoadAudioClipUI(gradeSound[_gIndex]), 1f, 0f, true);
		_btnTouch.SetActive(false);

	}
	public override void OnEscBack(System.Action callbackEscBack)
	{
		// Falls back to the equipment mail view when SetMailViewPc returns false, then lets the
		// base class handle the escape.
		if (! SingleTon<GameManager>.Instance.SetMailViewPc())
			SingleTon<GameManager>.Instance.SetMailViewEquip();
		base.OnEscBack(callbackEscBack);
	}

	// Animation Trigger
	public void OnEndTrigger()
	{
		_animator.SetTrigger("tap");
	}

	public void EffectSkip()
	{
		// Skipping does nothing once step 2 is visible.
		if (_step2.activeSelf) return;
		_animator.SetTrigger("loop");
		// Snaps every owner to its target, which is the end position the OnPlayMoveTrans tweens
		// would reach.
		for (int i = 0; i < _listMoveTransform.Count; i++)
			_listMoveTransform[i]._owenr.position = _listMoveTransform[i]._target.position;
		GameSoundManager.Instance.PlayVoice(_tablePc.Key, GlobalDefines.VOICETYPE.JOIN);
		_btnTouch.SetActive(true);
	}

	void CallbackDestroy()
	{
		Destroy(this.gameObject);
	}

	protected override void OnDestroy()
	{
		_pcRenderTexture = null;
		KeyListener.GetClass().isPlaySequence = false;
		if (SingleTon<TutorialManager>.Instance.IsTutorial(TUTORIAL_GUIDE_TYPE.LOBBY_CHAR_COMPLETE))
		{
			SingleTon<TutorialManager>.Instance.SetSkip(false);
			SingleTon<TutorialManager>.Instance.SetCharMakeCompleteIndex();
		}
		SingleTon<TutorialManager>.Instance.CheckEndTutorial(TUTORIAL_GUIDE_TYPE.LOBBY_CHAR_COMPLETE);
		SingleTon<TutorialManager>.Instance.CheckStartTutorial(TUTORIAL_GUIDE_TYPE.LOBBY_CHAR_COMPLETE);
	}


	public void SetResultPC(PCInfo pcInfo)
	{
		var clientPcInfo = SingleTon<DataManager>.Instance.GetMyPCClient(pcInfo.PCId);
		_cPcInfo = clientPcInfo;
		_tablePc = clientPcInfo.PCTable;

		// Every label in the array gets the same name.
		foreach (var pcName in _lblPCName)
			pcName.text = _tablePc.Name;

		_lblBotRole.text = ((ROLE_TYPE)_tablePc.RoleType).ToString();
		_lblTalk.text = _tablePc.DialogJoin;

		// Parenting to the render camera puts the character into the render texture. If loading
		// returns null, actor stays unset.
		GameObject go = SingleTon<ResourceManager>.Instance.LoadCharacter2D(Common.GetPCCharacter2d(clientPcInfo), this._targetCamera.transform);
		if (go != null)
		{
			actor = go.GetComponent<Actor>();
			actor.IsAndroidCreate = true;
		}

		var spr = Common.GetGradeUnitCreateSpriteName((ROLE_TYPE)_tablePc.RoleType, pcInfo.Grade);
		_sprRank.spriteName = spr;
		_sprRankGlow.spriteName = spr + "_glow";

		_everyOneAnimator.SetCallbackEvent(OnPlayVoice);
		_everyOneAnimator.SetCallbackMoveEvent(OnPlayMoveTrans);
		_everyOneAnimator.SetCallbackDestroyEvent(CallbackDestroy);
		// Matches EffectSkip's loop trigger and button, without snapping the transforms or
		// replaying the voice.
		_everyOneAnimator.SetCallbackAnimEndEvent(()=>
		{
			_animator.SetTrigger("loop");
			_btnTouch.SetActive(true);
		});
	}

	void OnPlayVoice()
	{
		GameSoundManager.Instance.PlayVoice(_tablePc.Key, GlobalDefines.VOICETYPE.JOIN);
	}

	void OnPlayMoveTrans(string owner)
	{
		for(var i =0; i < _listMoveTransform.Count; i++)
		{
			// Matches by GameObject name, so every entry whose owner has that name is tweened.
			if(string.Equals(_listMoveTransform[i]._owenr.name, owner))
			{
				LeanTween.move(_listMoveTransform[i]._owenr.gameObject, _listMoveTransform[i]._target, _listMoveTransform[i]._time);
			}
		}
	}

}
