/*
 * List entry for one PC's story. Start loads the story rows and the current story row for StoryNo,
 * then fills in the file number, the PC name, a state text and the PC's formation icon. The state
 * text shows the step number while in progress, or a completed text when Complete is set. StoryNo
 * and Complete must be set before Start runs. GetStartStory and GetStoryFile load the rows
 * themselves when Start has not run yet.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPCStoryList : MonoBehaviour {
	[SerializeField]
	private UITexture _texIcon;

	[SerializeField]
	private UILabel _lblState;

	[SerializeField]
	private UILabel _lblStep;

	[SerializeField]
	private UILabel _lblName;

	[SerializeField]
	private UIToggle _toggle;

	Table_PCStory _tablePCStory;
	public Table_PCStory PCStory { get{ return _tablePCStory; } set{ _tablePCStory = value; }  }
	public List<Table_PCStory> PCStoryList { get; set; }
	/// <summary>
	/// Holds the current story's file number, set in Start and used in the in-progress text.
	/// </summary>
	public int STEP { get; set; }
	public bool Complete { get; set; }
	public int StoryNo { get; set; }

	System.Action callbackSelect;

	void Awake(){
		
	}

	void Start(){
		PCStoryList = SingleTon<DataManager>.Instance.GetTablePcStoryList(StoryNo);
		_tablePCStory = SingleTon<DataManager>.Instance.GetTablePcStory(StoryNo);
		// With no story row for StoryNo, every label and the icon are left untouched.
		if(PCStory != null)
		{
			var pc = SingleTon<DataManager>.Instance.GetTablePC(PCStory.DialogPCKeyString);
			STEP = _tablePCStory.StoryFileNo;
			// The step and name labels are optional, while the state label and icon texture are
			// used without a null check.
			if(_lblStep != null){
				_lblStep.text = "No. " + _tablePCStory.StoryFileNo;
			}
			if(_lblName != null){
				_lblName.text = pc.Name;
			}
			if(!Complete)
			{
				_lblState.text = Localization.Format("324", STEP);
			}else
			{
				_lblState.text = Localization.Get("325");
			}
			var iconName = pc.PCInvenIconID;
			// The formation icon name comes from the inventory icon id, for example
			// "PC01_InvenIcon" becomes "PC01_FormationIcon".
			iconName = iconName.Replace("InvenIcon", "FormationIcon");
			_texIcon.mainTexture = SingleTon<ResourceManager>.Instance.LoadPcFormationTexture(iconName);
		}
	}

	public void SetCallback(System.Action callbackSelect){
		this.callbackSelect = callbackSelect;
	}

	/// <summary>시작 스토리번호</summary>
	public Table_PCStory GetStartStory(){
		if(PCStoryList == null)
			PCStoryList = SingleTon<DataManager>.Instance.GetTablePcStoryList(StoryNo);
		// Returns the first row; an empty list makes the indexing throw.
		return PCStoryList[0];
	}
	public List<Table_PCStory> GetStoryFile(){
		if(PCStoryList == null)
			PCStoryList = SingleTon<DataManager>.Instance.GetTablePcStoryList(StoryNo);
		return PCStoryList;
	}

	public void OnBtnStory(){
		if(callbackSelect != null){
			callbackSelect();
		}
	}

	public void SetToggle(){
		// Switches the toggle on by code.
		_toggle.Set(true, true);
	}
}
