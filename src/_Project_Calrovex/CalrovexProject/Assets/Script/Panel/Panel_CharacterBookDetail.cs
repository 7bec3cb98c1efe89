/*
 * Shows the detail page for one collection character: a 2D model that _cameraModel renders into
 * _texPc, an animated SD figure that a separate view prefab's camera renders into every _texSD,
 * profile text, an ability polygon, and skin, wound, voice and previous/next controls. The opener
 * must call SetBookDetailInfo before Start, because Start builds the render textures and the
 * viewport and then calls InitBook, which reads the stored entry. InitBook rebuilds everything and
 * runs again on each previous/next switch. Skin changes go through ReFreshSkin and
 * RefreshSkinAndWound instead.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class Panel_CharacterBookDetail : Panel_Base
{
	#region Members...
	// 데이터
	[SerializeField]
	private UILabel _lblNo = null;
	[SerializeField]
	private UILabel _lblName = null;
	[SerializeField]
	private UILabel _lblEngName = null;
	[SerializeField]
	private UILabel _lblHeight = null;
	[SerializeField]
	private UILabel _lblWeight = null;
	[SerializeField]
	private UILabel _lblWeapon = null;
	[SerializeField]
	private UILabel _lblWeapon2 = null;
	[SerializeField]
	private UILabel _lblDesc = null;
	[SerializeField]
	private UILabel _lblSkinName = null;
	[SerializeField]
	private UILabel _lblRoleTypeTalk = null;

	[SerializeField]
	private Transform _viewportTL = null;
	[SerializeField]
	private Transform _viewportBR = null;

	[SerializeField]
	private UITexturePolygon _texAbility = null;

	[SerializeField]
	private Camera _cameraModel = null;

	[SerializeField]
	private UITexture _texPc = null;
	[SerializeField]
	private UISprite _sprGrade = null;
	[SerializeField]
	private UILabel _lblType = null;
	[SerializeField]
	private GameObject[] _goLock = null;

	[SerializeField]
	private GameObject _goBtnBack = null;
	[SerializeField]
	private GameObject _goBtnCharDetailBack = null;

	[SerializeField]
	private UITexture[] _texSD = null;

	[SerializeField]
	UILabel _lblClass = null;

	[SerializeField]
	private UILabel _lblAttDisp = null;
	[SerializeField]
	private UILabel _lblAtkRateDisp = null;
	[SerializeField]
	private UILabel _lblHpDisp = null;
	[SerializeField]
	private UILabel _lblSpeedDisp = null;
	[SerializeField]
	private UILabel _lblAssistDisp = null;
	[SerializeField]
	private UILabel _lblDefDisp = null;

	[SerializeField]
	private UIButton _btnSkinLeft = null;
	[SerializeField]
	private UIButton _btnSkinRight = null;
	[SerializeField]
	private GameObject _goNotHaveSkin = null;
	[SerializeField]
	private UILabel _lblNotHaveSkin = null;

	[SerializeField]
	private GameObject _goNextPc = null;
	[SerializeField]
	private GameObject _goPrePc = null;

	[SerializeField]
	private GameObject[] _goIsHaveView = null;

	[SerializeField]
	private UIButton _btnVoice = null;
	AudioSource _voiceAudio;

	[SerializeField]
	private GameObject _goReturnViewBtn = null;

	[SerializeField]
	private GameObject _goWrapper = null;

	/// <summary>
	/// Skins of the current character, sorted by Skin_Idx in InitBook. _skinIndex points into this
	/// list, and _selectSkin is the element at that index.
	/// </summary>
	List<Table_CharSkin> _listCharSkin = new List<Table_CharSkin>();
	Table_CharSkin _selectSkin;
	int _skinIndex = 0;

	/// <summary>
	/// _renderTexture receives the 2D model camera and is shown in _texPc; rt receives the SD view
	/// camera and is shared by every _texSD texture.
	/// </summary>
	private RenderTexture _renderTexture;
	RenderTexture rt;
	GameObject _model;
	Table_CharCollection _tableCharCollection = null;

	private Character _character;
	GameObject _goViewPort;

	SpritePixelPerfect _Pixelperfect;

	string _strNo;
	int _bookNumber;
	bool _isHave;
	ClientPcInfo _SelectPCInfo = null;

	UIPanel _panel;

	/// <summary>
	/// Handle of the running coSDAnim loop, kept so OnBtnView can stop just that loop.
	/// </summary>
	Coroutine _coSdAnim;

	/// <summary>
	/// When true, the damaged variant of the selected skin is shown; it is reset to false on every
	/// skin or character change.
	/// </summary>
	bool IsWoundshow = false;

	#endregion

	#region MonoBehaviour...
	// Use this for initialization
	void Start ()
	{
		Show ();
		KeyListener.GetClass().AddPopupObj(this.gameObject);
		// Both render textures come from the temporary pool and are released in OnDestroy.
		_renderTexture = RenderTexture.GetTemporary (1920, 1980);
		_renderTexture.Create ();
		_cameraModel.targetTexture = _renderTexture;

		_texPc.mainTexture = _renderTexture;

		// The SD texture is sized from the first _texSD widget, so _texSD needs at least one
		// entry.
		rt = RenderTexture.GetTemporary (_texSD [0].width, _texSD [0].height, 16, RenderTextureFormat.ARGB32);
		rt.Create ();

		_goViewPort = (GameObject)Instantiate (SingleTon<ResourceManager>.Instance.LoadUIPrefab ("View UI"));
		_goViewPort.transform.position = _goViewPort.transform.position + new Vector3 (100, 100, 100);

		Transform viewCamera = _goViewPort.transform.Find ("View Camera");
		viewCamera.GetComponent<Camera> ().targetTexture = rt;

		foreach (var item in _texSD) {
			item.mainTexture = rt;
			item.fixedAspect = true;
		}

		// Handed to the Character setup calls in coModelSDAnim and ReFreshSkin.
		_Pixelperfect = viewCamera.GetComponent<SpritePixelPerfect> ();

		_panel = GetComponent<UIPanel> ();

		// Runs last because it needs _goViewPort, _Pixelperfect and the data stored by
		// SetBookDetailInfo.
		InitBook ();

	}

	IEnumerator coModeLoad ()
	{
		// 기존 오브젝트가 있다면 삭제
		if (_model != null) {
			Destroy (_model);
			_model = null;
		}

		// 프리팹 로드
		Table_PC tPC = SingleTon<DataManager>.Instance.GetTablePC (_tableCharCollection.Char_Key);
		// Loads the 2D model of the first skin in the sorted list under _cameraModel. The Actor
		// found among the camera's children afterwards becomes _model.
		yield return StartCoroutine (SingleTon<ResourceManager>.Instance.InstantiateGameObjectAsync ("novelactor", _listCharSkin [0].PC2DModelID, _cameraModel.transform, true));

		Actor actor = _cameraModel.GetComponentInChildren<Actor> ();
		if (actor != null) {
			_model = actor.gameObject;
		}

		// _texPc displays the camera's render texture, so tinting it black draws an unowned
		// character as a silhouette.
		if (!_isHave) {
			_texPc.color = Color.black;
		} else {
			_texPc.color = Color.white;
		}
	}

	IEnumerator coModelSDAnim ()
	{
		// Waits for the SD character's setup to finish, then starts the animation loop and stores
		// its handle in _coSdAnim.
		yield return StartCoroutine (_character.InitCharacterBook (_tableCharCollection, true, _Pixelperfect, _selectSkin));
		_coSdAnim = StartCoroutine ("coSDAnim");
	}

	IEnumerator coSDAnim ()
	{
		// Unowned characters get black SD textures and no animation.
		if (!_isHave) {
			foreach (var item in _texSD) {
				item.color = Color.black;
			}

			yield break;
		}

		foreach (var item in _texSD) {
			item.color = Color.white;
		}

		while (true) {
			if (_character != null && _character.Animator != null) {
				// Cycles animation type values 0–22 without end, playing idle01 for one frame
				// before each. hit01, hit02 and die are skipped right after that idle frame, with
				// no pause. For a 2-second clip, one step lasts about one frame plus 2 s plus the
				// 1 s pause.
				for (int i = 0; i < 23; i++) {
					// 애니메이션
					_character.PlayAnimation (GlobalDefines.eAndroidAnimationType.idle01,true);
					yield return new WaitForEndOfFrame ();

					GlobalDefines.eAndroidAnimationType type = (GlobalDefines.eAndroidAnimationType)((byte)i);
					if (type == GlobalDefines.eAndroidAnimationType.hit01 || type == GlobalDefines.eAndroidAnimationType.hit02 || type == GlobalDefines.eAndroidAnimationType.die) {
						continue;
					}

					AnimationClip clip = _character.Animator.GetClip (type);
					if (clip != null) {
						_character.PlayAnimation (type,true);
						yield return new WaitForSeconds (clip.length);
					}

					yield return new WaitForSeconds (1.0f);
				}
			}

			// Waits a frame and tries again while the character or its Animator is missing.
			yield return null;
		}
	}
		
	/// <summary>
	/// Over 0.2 s, rotates the portrait 90° and moves it aside. It also hides the wrapper UI, shows
	/// the return button, sets KeyListener.isPlaySequence and stops the SD loop. OnBtnViewBack
	/// reverses each of these steps.
	/// </summary>
	public void OnBtnView ()
	{
		TweenRotation.Begin (_texPc.gameObject, 0.2f, Quaternion.Euler (0, 0, 90));
		TweenPosition.Begin (_texPc.gameObject, 0.2f, new Vector3 (-230, 0, 0));
		_goReturnViewBtn.SetActive (true);
		_goWrapper.SetActive(false);
		KeyListener.GetClass().isPlaySequence = true;
		StopCoroutine (_coSdAnim);
	}

	public void OnBtnViewBack ()
	{
		// Stops every coroutine on this panel before restarting the SD loop, so only one loop
		// runs.
		StopAllCoroutines ();
		StartCoroutine ("coSDAnim");
		TweenRotation.Begin (_texPc.gameObject, 0.2f, Quaternion.Euler (0, 0, 0));
		TweenPosition.Begin (_texPc.gameObject, 0.2f, new Vector3 (523, 2, 0));
		_goReturnViewBtn.SetActive (false);
		_goWrapper.SetActive(true);
		KeyListener.GetClass().isPlaySequence = false;
	}

	public void OnBtnCharacterDetailBack ()
	{



	}

	public void OnBtnVoice ()
	{
		List<string> voiceList = new List<string>();

		if (_SelectPCInfo != null) {
			Table_LobbyScript tableLobby = SingleTon<DataManager>.Instance.GetTableLobbyScript(_SelectPCInfo.PCTable.Key);

			// Favor picks the lobby voice list: below 40 uses list 1, 40–69 list 2, 70–99 list 3,
			// and 100 or more list 4. For example, a favor of 85 uses LobbyScript3VoiceName.
			if (_SelectPCInfo.ViewFavorPoint >= 40 && _SelectPCInfo.ViewFavorPoint <= 69) {
				voiceList = tableLobby.LobbyScript2VoiceName;
			} else if (_SelectPCInfo.ViewFavorPoint >= 70 && _SelectPCInfo.ViewFavorPoint <= 99) {
				voiceList = tableLobby.LobbyScript3VoiceName;
			} else if (_SelectPCInfo.ViewFavorPoint >= 100) {
				voiceList = tableLobby.LobbyScript4VoiceName;
			} else {
				voiceList = tableLobby.LobbyScript1VoiceName;
			}
		}

		// Without owned-character info or with an empty list, a random general voice type plays.
		// Otherwise Random.Range(0, 2) returns 0 or 1, so each kind of voice is chosen about half
		// the time.
		if (voiceList.Count == 0 || UnityEngine.Random.Range(0, 2) == 1) {
			_voiceAudio = GameSoundManager.Instance.PlayVoice(_tableCharCollection.Char_Key, Common.RandomEnum<GlobalDefines.VOICETYPE>(), 1.0f, 0, true);
		} else {
			_voiceAudio = GameSoundManager.Instance.PlayVoiceLobby(_tableCharCollection.Char_Key, voiceList[UnityEngine.Random.Range(0, voiceList.Count)], 1.0f, 0, true);
		}

		// The voice button stays disabled for the clip's length, after which VoiceEnd re-enables
		// it.
		if (_voiceAudio != null) {
			_btnVoice.enabled = false;
			Invoke ("VoiceEnd", _voiceAudio.clip.length);
		}
	}

	void VoiceEnd ()
	{
		_btnVoice.enabled = true;
	}

	/// <summary>
	/// Only stores the entry and the flags; the display changes when InitBook runs, from Start or
	/// after a previous/next switch. With backBook true, the character-detail back button is
	/// hidden. With false, the normal back button and the previous/next buttons are hidden. This
	/// class does not show these buttons again.
	/// </summary>
	public void SetBookDetailInfo (Table_CharCollection tPC, ClientPcInfo clientPc, string strNo, int No, bool isHave, bool backBook = true)
	{
		_tableCharCollection = tPC;
		_SelectPCInfo = clientPc;
		_strNo = strNo;
		_bookNumber = No;
		_isHave = isHave;

		if (backBook) {
			_goBtnCharDetailBack.SetActive (false);
		} else {
			_goBtnBack.SetActive (false);
			_goNextPc.SetActive (false);
			_goPrePc.SetActive (false);
		}
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();

		if (_model != null) {
			Destroy (_model);
			_model = null;
		}

		if (_character != null) {
			Destroy (_character.gameObject);
			_character = null;
		}

		if(_goViewPort !=null)
		{
			Destroy (_goViewPort);
			_goViewPort = null;
		}

		if (_voiceAudio != null) {
			Destroy (_voiceAudio.gameObject);
			_voiceAudio = null;
		}

		// Returns the temporary render textures taken in Start to Unity's pool.
		RenderTexture.ReleaseTemporary (rt);
		rt = null;

		RenderTexture.ReleaseTemporary (_renderTexture);
		_renderTexture = null;

	}

	public void SetCallbackBack (Action callbackBack)
	{
		_callbackBack = callbackBack;
	}

	public void OnBtnRigthSkin ()
	{
		IsWoundshow = false;
		_btnSkinRight.isEnabled = true;
		_btnSkinLeft.isEnabled = true;
		_skinIndex++;
		// Clamps at the last skin and disables the right button there; with 3 skins, moving from
		// index 1 to 2 disables it.
		if (_skinIndex >= _listCharSkin.Count - 1) {
			_skinIndex = _listCharSkin.Count - 1;
			_btnSkinRight.isEnabled = false;
		}
		ReFreshSkin ();
	}

	public void OnBtnLeftSkin ()
	{
		IsWoundshow = false;
		_btnSkinRight.isEnabled = true;
		_btnSkinLeft.isEnabled = true;
		_skinIndex--;
		// Clamps at index 0 and disables the left button there.
		if (_skinIndex <= 0) {
			_skinIndex = 0;
			_btnSkinLeft.isEnabled = false;
		}
		ReFreshSkin ();
	}

	public void OnBtnWound ()
	{
		// The wound view toggles only when the selected skin has a damage model.
		if (!string.IsNullOrEmpty (_selectSkin.PC2DModelID_Damage)) {
			IsWoundshow = !IsWoundshow;
			RefreshSkinAndWound ();
		}
	}

	void ReFreshSkin ()
	{
		// Does nothing until InitBook has created _character.
		if (_character != null) {
			_selectSkin = _listCharSkin [_skinIndex];
			// After the Skin_Idx sort, index 0 is the base skin, which uses a localized label
			// instead of SkinName.
			if (_skinIndex == 0) {
				_lblSkinName.text = Localization.Get ("193");
			} else {
				_lblSkinName.text = _selectSkin.SkinName;
			}

			// Stops the previous SD loop and any pending model load before the character is
			// rebuilt for the new skin.
			StopAllCoroutines ();
			RefreshSkinAndWound ();

			if (_character != null) {
				Destroy (_character.gameObject);
				_character = null;
			}

			GameObject goCharacter = new GameObject ();
			goCharacter.transform.SetParent (_goViewPort.transform.Find ("goSpriteModel").transform);
			goCharacter.transform.localPosition = Vector3.zero;
			goCharacter.transform.localScale = Vector3.one;

			_character = goCharacter.AddComponent<Character> ();
			_character.InitCharacterBookChangeSkin (_tableCharCollection, true, _Pixelperfect, _selectSkin);

			_coSdAnim = StartCoroutine ("coSDAnim");

		}
	}

	void RefreshSkinAndWound ()
	{
		if (_model != null) {
			// DestroyImmediate is needed here. Destroy would leave the old Actor in place until
			// the end of the frame, so GetComponentInChildren below could return it instead of the
			// new model.
			DestroyImmediate (_model);
			_model = null;
		}

		if (IsWoundshow) {
			SingleTon<ResourceManager>.Instance.LoadCharacter2D (_selectSkin.PC2DModelID_Damage, _cameraModel.transform, true);
		} else {
			SingleTon<ResourceManager>.Instance.LoadCharacter2D (_selectSkin.PC2DModelID, _cameraModel.transform, true);
		}
		Actor actor = _cameraModel.GetComponentInChildren<Actor> ();
		if (actor != null) {
			_model = actor.gameObject;
		}
	}

	public override void OnBack ()
	{
		base.OnBack ();

		// After the base back handling, the callback from SetCallbackBack runs; OnEscBack does the
		// same on the escape path.
		if (_callbackBack != null) {
			_callbackBack ();
		}
	}

	public override void OnEscBack (Action callbackEscBack)
	{
		base.OnEscBack (callbackEscBack);

		if (_callbackBack != null) {
			_callbackBack ();
		}
	}

	#endregion

	public void OnBtnPrePc ()
	{
		// Previous reuses SearchBookDetail's forward search on the reverse-ordered collection, so
		// the entry after the current one there is the previous number.
		Dictionary<string, Table_CharCollection> col = SingleTon<DataManager>.Instance.GetTableCharCollectionSortNumberReverse ();
		SearchBookDetail (col);
	}

	public void OnBtnNextPc ()
	{
		Dictionary<string, Table_CharCollection> col = SingleTon<DataManager>.Instance.GetTableCharCollectionSortNumber ();
		SearchBookDetail (col);
	}

	void SearchBookDetail (Dictionary<string, Table_CharCollection> col)
	{
		IsWoundshow = false;

		List<string> collHero = SingleTon<DataManager>.Instance.GetCollectionHero ();

		// Walks the collection in enumeration order to the current entry, matched by the same body
		// type and _bookNumber. It then keeps using the same enumerator to reach the next entry of
		// that body type and shows it.
		using (Dictionary<string, Table_CharCollection>.Enumerator e = col.GetEnumerator ()) {
			while (e.MoveNext ()) {
				KeyValuePair<string, Table_CharCollection> current = e.Current;

				Table_CharCollection table = e.Current.Value;

				if (_tableCharCollection.Char_BodyType == table.Char_BodyType && table.Char_Number == _bookNumber) {
					while (e.MoveNext ()) {
						KeyValuePair<string, Table_CharCollection> nextCurrent = e.Current;

						Table_CharCollection nextTable = e.Current.Value;

						if (_tableCharCollection.Char_BodyType == nextTable.Char_BodyType) {

							SetBookDetailInfo (nextTable, SingleTon<DataManager>.Instance.GetMyPCClient (nextTable.Char_Key), string.Format ("no. {0:000}", nextTable.Char_Number), nextTable.Char_Number, collHero.Contains (nextTable.Char_Key) == true, true);
							InitBook ();
							return;
						}
					}
				}
			}
		}

		// If the current entry is the last of its body type or is not found, the search wraps to
		// the first entry of that type. With numbers 3, 7 and 12 and the current entry at 12, next
		// shows 3.
		Table_CharCollection firstTable = GetFirst (_tableCharCollection.Char_BodyType, col);

		if (firstTable != null) {
			SetBookDetailInfo (firstTable, SingleTon<DataManager>.Instance.GetMyPCClient (firstTable.Char_Key), string.Format ("no. {0:000}", firstTable.Char_Number), firstTable.Char_Number, collHero.Contains (firstTable.Char_Key) == true, true);
			InitBook ();
		}
	}

	/// <summary>
	/// Returns the first entry, in enumeration order, that has the given body type, or null if
	/// there is none.
	/// </summary>
	Table_CharCollection GetFirst (int Char_BodyType, Dictionary<string, Table_CharCollection> col)
	{
		List<string> collHero = SingleTon<DataManager>.Instance.GetCollectionHero ();
		using (Dictionary<string, Table_CharCollection>.Enumerator e = col.GetEnumerator ()) {
			while (e.MoveNext ()) {
				Table_CharCollection table = e.Current.Value;
				if (Char_BodyType == table.Char_BodyType) {
					return table;
				}
			}
		}
		return null;
	}

	private void InitBook ()
	{
		SingleTon<DataManager>.Instance.RemoveNewReddotCollectionHero (_tableCharCollection);

		_listCharSkin = SingleTon<DataManager>.Instance.GetTableSkin (_tableCharCollection.Char_Key);
		// Sorting by Skin_Idx makes index 0 the base skin; the list must hold at least one skin,
		// because element 0 is read next.
		_listCharSkin.Sort ((Table_CharSkin a, Table_CharSkin b) => {
			return a.Skin_Idx.CompareTo (b.Skin_Idx);
		}
		);
		_selectSkin = _listCharSkin [0];
		_skinIndex = 0;
		_lblSkinName.text = Localization.Get ("193");

		if (_character != null) {
			Destroy (_character.gameObject);
			_character = null;
		}

		// Cancels any model load or SD loop left from the previous character before starting the
		// new model load.
		StopAllCoroutines ();
		StartCoroutine (coModeLoad ());

		// Skin browsing is off for unowned characters or when there is a single skin. Otherwise
		// only the right button starts enabled, because browsing begins at index 0.
		if (!_isHave || _listCharSkin.Count == 1) {
			_btnSkinLeft.isEnabled = false;
			_btnSkinRight.isEnabled = false;
		} else {
			_btnSkinRight.isEnabled = true;
			_btnSkinLeft.isEnabled = false;
		}
		// The new SD character is placed under the viewport's goSpriteModel at zero position and
		// unit scale, and coModelSDAnim sets it up.
		GameObject goCharacter = new GameObject ();
		goCharacter.transform.SetParent (_goViewPort.transform.Find ("goSpriteModel").transform);
		goCharacter.transform.localPosition = Vector3.zero;
		goCharacter.transform.localScale = Vector3.one;

		_character = goCharacter.AddComponent<Character> ();
		StartCoroutine (coModelSDAnim ()); 

		_lblNo.text = _strNo;

		_sprGrade.spriteName = Common.GetGradeSpriteName (_sprGrade, (ROLE_TYPE)_tableCharCollection.Char_Role, _tableCharCollection.Char_Grade);

		_lblClass.text = Common.GetGradeString (_tableCharCollection.Char_Grade);

		if (_isHave) {
			Array.ForEach (_goLock, (GameObject g) => {
				g.SetActive (false);
			}
			);

			_lblName.text = _tableCharCollection.Char_Name;
			_lblEngName.text = _tableCharCollection.Char_Name_EngDisp;
			_lblHeight.text = _tableCharCollection.Char_Height;
			_lblWeight.text = _tableCharCollection.Char_Weight;
			_lblWeapon.text = _tableCharCollection.Char_WeaponDesc1;
			_lblWeapon2.text = _tableCharCollection.Char_WeaponDesc2;
			_lblDesc.text = _tableCharCollection.Char_Desc;
			_lblType.text = Common.GetClassRoleType ((ACTOR_CLASS)_tableCharCollection.Char_Class, (ROLE_TYPE)_tableCharCollection.Char_Role).ToString ();

			// Each axis of the ability polygon is a display stat divided by 10, in the order
			// defense, assist, speed, attack, attack rate and HP. For example, an attack display
			// of 7 gives 0.7.
			_texAbility.VerticesDistances [0] = _tableCharCollection.Char_DefDisp / 10.0f;
			_texAbility.VerticesDistances [1] = _tableCharCollection.Char_AssistDisp / 10.0f;
			_texAbility.VerticesDistances [2] = _tableCharCollection.Char_SpeedDisp / 10.0f;
			_texAbility.VerticesDistances [3] = _tableCharCollection.Char_AtkDisp / 10.0f;
			_texAbility.VerticesDistances [4] = _tableCharCollection.Char_AtkRateDisp / 10.0f;
			_texAbility.VerticesDistances [5] = _tableCharCollection.Char_HpDisp / 10.0f;

			_lblAttDisp.text = Common.GetStatGradeString (_tableCharCollection.Char_AtkDisp);
			_lblAtkRateDisp.text = Common.GetStatGradeString (_tableCharCollection.Char_AtkRateDisp);
			_lblDefDisp.text = Common.GetStatGradeString (_tableCharCollection.Char_DefDisp);
			_lblAssistDisp.text = Common.GetStatGradeString (_tableCharCollection.Char_AssistDisp);
			_lblHpDisp.text = Common.GetStatGradeString (_tableCharCollection.Char_HpDisp);
			_lblSpeedDisp.text = Common.GetStatGradeString (_tableCharCollection.Char_SpeedDisp);
		} else {
			// Unowned characters keep their name but show placeholders, and every polygon axis is
			// set to 1.
			Array.ForEach (_goLock, (GameObject g) => {
				g.SetActive (true);
			}
			);

			_lblName.text = _tableCharCollection.Char_Name;
			_lblEngName.text = _tableCharCollection.Char_Name_EngDisp;
			_lblHeight.text = "???";
			_lblWeight.text = "???";
			_lblWeapon.text = "Battle Skill – ????";
			_lblWeapon2.text = "?????";
			_lblType.text = "????";
			_lblDesc.text = string.Empty;

			_lblAttDisp.text = "-";
			_lblAtkRateDisp.text = "-";
			_lblDefDisp.text = "-";
			_lblAssistDisp.text = "-";
			_lblHpDisp.text = "-";
			_lblSpeedDisp.text = "-";

			_texAbility.VerticesDistances [0] = 1;
			_texAbility.VerticesDistances [1] = 1;
			_texAbility.VerticesDistances [2] = 1;
			_texAbility.VerticesDistances [3] = 1;
			_texAbility.VerticesDistances [4] = 1;
			_texAbility.VerticesDistances [5] = 1;
		}

		// _goIsHaveView needs at least two entries, and both follow ownership.
		_goIsHaveView [0].SetActive (_isHave);
		_goIsHaveView [1].SetActive (_isHave);

		// Marks the polygon as changed so the new distances are drawn.
		_texAbility.MarkAsChanged ();

	}
}
