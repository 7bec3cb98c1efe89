/*
 * One story-file step entry. SetCallBack binds a story table row: it greys the background when the
 * story is neither cleared nor in progress, and labels it "Clear" or "FILE nn". The button and
 * SetSelectActive both pass that row to the stored callback.
 */
using UnityEngine;
using System;

public class UIPCStoryFileListStep : MonoBehaviour {
	[SerializeField]
	private UISprite _sprBg;

	[SerializeField]
	private UILabel _lblState;

	[SerializeField]
	private UIToggle _toggle;

	public Table_PCStory TablePCStory { get; set; }
	public int StoryNo { get; set; }
	private Action<Table_PCStory> callback;

	public void SetSelectActive(){
		// Switches the toggle on and then runs the same path as a click.
		_toggle.Set(true, true);
		OnBtnStoryFile();
	}

	public UISprite GetBg(){
		return _sprBg;
	}

	public void SetCallBack(Table_PCStory tablePcStory, Action<Table_PCStory> callback){

		TablePCStory = tablePcStory;
		this.callback = callback;
		StoryNo = tablePcStory.StoryNo;
		bool stroySucess = SingleTon<DataManager>.Instance.IsSuccessStory(StoryNo);
		bool stroyIng = SingleTon<DataManager>.Instance.IsStoryIng(StoryNo);
		// A cleared or in-progress story keeps its current background colour, since no branch sets
		// it back.
		if(!stroySucess && !stroyIng){
			_sprBg.color = Color.gray;
		}
		if(stroySucess){
			_lblState.text = "Clear";
		}else{
			// The file number is padded to two digits, for example 3 becomes "FILE 03".
			_lblState.text = string.Format("FILE {0:00}", tablePcStory.StoryFileNo);
		}
	}

	public void OnBtnStoryFile(){
		if(callback != null){
			callback(TablePCStory);
		}
	}
}
