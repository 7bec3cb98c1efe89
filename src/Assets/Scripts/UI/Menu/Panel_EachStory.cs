/*
 * Shows a character's story list and, for the chosen story, its title, description and start
 * conditions. Start builds the list through OnBtnStoryListView, which adds rows in three groups:
 * finished stories, stories in progress, and start stories not yet begun. Each row's callback
 * calls OnBtnDetailStory, which fills the labels, stores the row for OnBtnStory and rebuilds the
 * condition rows through Condition. SetPcSelectStory picks which in-progress story opens first, so
 * it has to be called before Start builds the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class Panel_EachStory : Panel_Base {
	[SerializeField]
	private UIScrollView	_scrollView;
	[SerializeField]
	private UIScrollBar		_scrollBar;
	[SerializeField]
	private UILabel			_lblStoryTitle;
	[SerializeField]
	private UILabel			_lblStory;
	[SerializeField]
	private UITable			_tableCondition;
	[SerializeField]
	private UITable			_tableStoryList;

	/// <summary>
	/// Row last passed to OnBtnDetailStory; OnBtnStory reads it and refuses to open the detail
	/// panel while it is null.
	/// </summary>
	private UIPCStoryList			_selectStoryList;
	private List<Table_PCStory>		_selectStoryFile = new List<Table_PCStory>();
	private List<GameObject>		_listArrow = new List<GameObject>();
	/// <summary>
	/// Story whose in-progress row is opened automatically when the list is built; null means the
	/// first in-progress row is used.
	/// </summary>
	private Table_PCStory			_selectedPc;
	/// <summary>
	/// Cleared on every list rebuild.
	/// </summary>
	private Dictionary<string, UIPCStoryFlieList>	_dicStoryFile = new Dictionary<string, UIPCStoryFlieList>();

	void Start() {
		Show( true, false, false );

		OnBtnStoryListView();

		KeyListener.GetClass().AddPopupObj( this.gameObject );
	}

#		region Views
	public void OnBtnScrollUp() {
		// The buttons do nothing unless the content is taller than the view.
		if( _scrollView.shouldMoveVertically ) {
			// Each press moves the bar by 0.004 of its 0..1 range, so 250 presses scroll the whole
			// length.
			_scrollBar.Set( _scrollBar.value - 0.004f, true );
		}
	}
	public void OnBtnScrollDown() {
		if( _scrollView.shouldMoveVertically ) {
			_scrollBar.Set( _scrollBar.value + 0.004f, true );
		}
	}
	public void OnBtnScrollFirst() {
		_scrollView.ResetPosition();
	}
	public void OnBtnScrollLast() {
		_scrollView.ResetPositionBottom();
	}
	public void OnBtnDetailStory( UIPCStoryList uiStoryList ) {
		_selectStoryList	= uiStoryList;

		_selectStoryFile	= uiStoryList.GetStoryFile();

		_lblStoryTitle.text	= uiStoryList.PCStory.StoryName;
		_lblStory.text		= uiStoryList.PCStory.StoryDesc;

		// Rows from the previously shown story are removed before the new ones are added, so
		// conditions never pile up.
		NGUITools.DestroyChildren( _tableCondition.transform );
		
		// Conditions come from the story returned by GetStartStory, not from the row's own
		// PCStory.
		Table_PCStory startStory = uiStoryList.GetStartStory();

		Condition( startStory );
	}
#		endregion

#		region ProcessData
	/// <summary>
	/// Handles up to three trigger slots; each slot whose type is not NONE adds one condition row.
	/// Its text is the trigger string, followed by a bracketed localized suffix when DataManager
	/// reports that the trigger check passes. Slots that are NONE add nothing, so a story with no
	/// triggers leaves the table empty.
	/// </summary>
	private void Condition( Table_PCStory pcStory ) {
		if( pcStory.DgStartTriggerType1 != (byte)DLG_START_TRIGGER_TYPE.NONE ) {
			GameObject addCondition = NGUITools.AddChild( _tableCondition.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct( "UIStoryCondition" ) );

			UILabel lblCondition	= addCondition.transform.Find( "lblCondition" ).GetComponent<UILabel>();

			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append( pcStory.DgStartTriggerString1 );
			if( SingleTon<DataManager>.Instance.DlgStartTriggerCheckStep( (DLG_START_TRIGGER_TYPE)pcStory.DgStartTriggerType1, pcStory.DgStartTriggerValue1, pcStory.DgStartTriggerValueSub1 ) ) {
				sb.Append( "(" ).Append( Localization.Get("325") ).Append( ")" );
			}
			
			lblCondition.text	= sb.ToString();
		}
		if( pcStory.DgStartTriggerType2 != (byte)DLG_START_TRIGGER_TYPE.NONE ) {
			GameObject addCondition = NGUITools.AddChild( _tableCondition.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct( "UIStoryCondition" ) );

			UILabel lblCondition	= addCondition.transform.Find( "lblCondition" ).GetComponent<UILabel>();

			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append( pcStory.DgStartTriggerString2 );
			if( SingleTon<DataManager>.Instance.DlgStartTriggerCheckStep( (DLG_START_TRIGGER_TYPE)pcStory.DgStartTriggerType2, pcStory.DgStartTriggerValue2, pcStory.DgStartTriggerValueSub2 ) ) {
				sb.Append( "(" ).Append( Localization.Get("325") ).Append( ")" );
			}
			
			lblCondition.text	= sb.ToString();
		}
		if( pcStory.DgStartTriggerType3 != (byte)DLG_START_TRIGGER_TYPE.NONE ) {
			GameObject addCondition = NGUITools.AddChild( _tableCondition.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct( "UIStoryCondition" ) );

			UILabel lblCondition	= addCondition.transform.Find( "lblCondition" ).GetComponent<UILabel>();

			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append( pcStory.DgStartTriggerString3 );
			if( SingleTon<DataManager>.Instance.DlgStartTriggerCheckStep( (DLG_START_TRIGGER_TYPE)pcStory.DgStartTriggerType3, pcStory.DgStartTriggerValue3, pcStory.DgStartTriggerValueSub3 ) ) {
				sb.Append( "(" ).Append( Localization.Get("325") ).Append( ")" );
			}
			
			lblCondition.text	= sb.ToString();
		}
		// The flag and the immediate Reposition together lay out the new rows in the same frame.
		_tableCondition.repositionNow	= true;
		_tableCondition.Reposition();
	}
#		endregion
#		region Buttons
	public void OnBtnStory() {
		// With nothing selected, the player gets a message and no panel is created.
		if( _selectStoryList == null ) {
			ShowMessage( Localization.Get("756"), GlobalDefines.MessageType.OK, null, null );
			return;
		}

		Panel_PcStoryListDatail pcStotyListDetail = NGUITools.AddChildRoot( SingleTon<ResourceManager>.Instance.LoadUIPrefab( "Panel_PcStoryListDatail" ) ).GetComponent<Panel_PcStoryListDatail>();
		pcStotyListDetail.SetStory( _selectStoryList.GetStoryFile(), _selectStoryList.PCStory );

		// Closes this panel once the detail panel has been given the story.
		OnBack();
	}
	public void OnBtnStoryListView() {
		_selectStoryFile	= new List<Table_PCStory>();

		NGUITools.DestroyChildren( _tableStoryList.transform );
		
		// Destroys the arrow objects and clears the dictionary, so each rebuild starts from empty
		// state.
		_listArrow.ForEach( delegate( GameObject l ) {
			GameObject.Destroy( l );
		} );
		_listArrow.Clear();
		_dicStoryFile.Clear();

		List<int> complete = SingleTon<DataManager>.Instance.GetPcStoryComplete();

		for( int i = 0; i < complete.Count; ++i ) {
			int no = complete[i];
			// A finished story number gets a row only when it equals the StoryNo of the last entry
			// in its story list. For example, a finished 12 whose list ends at 14 is skipped,
			// while a finished 14 is shown.
			if( SingleTon<DataManager>.Instance.GetTablePcStoryList( no ).Last().StoryNo == no ) {
				UIPCStoryList uiStoryList = NGUITools.AddChild( _tableStoryList.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct( "UIPCStoryList" ) ).GetComponent<UIPCStoryList>();
				uiStoryList.PCStory	= SingleTon<DataManager>.Instance.GetTablePcStory( no );
				uiStoryList.StoryNo	= no;
				uiStoryList.Complete= true;
				// uiStoryList is declared inside the loop, so each callback captures its own row.
				uiStoryList.SetCallback( ()=> {
					OnBtnDetailStory( uiStoryList );
				});
			}
		}

		Dictionary<int, Table_PCStory> ings = SingleTon<DataManager>.Instance.GetPcStoryIng();
		foreach( var act in ings ) {
			UIPCStoryList uiStoryList = NGUITools.AddChild( _tableStoryList.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct( "UIPCStoryList" ) ).GetComponent<UIPCStoryList>();
			uiStoryList.PCStory		= act.Value;
			uiStoryList.StoryNo		= act.Key;
			uiStoryList.Complete	= false;
			uiStoryList.SetCallback( ()=> {
				OnBtnDetailStory( uiStoryList );
			});

			// If a story is already preselected, only its matching row is opened. If not, the
			// first in-progress entry sets _selectedPc, and every later entry is skipped because
			// it does not match.
			if( _selectedPc != null ) {
				if( _selectedPc != act.Value )
					continue;
			}
			_selectedPc = act.Value;

			OnBtnDetailStory( uiStoryList );
			// Marks the opened row as toggled on in the list.
			uiStoryList.SetToggle();
		}

		foreach( var start in SingleTon<DataManager>.Instance.GetTablePcStartStory() ) {
			// A start story is left out if it is already finished or already in progress, so no
			// story appears twice.
			if( !complete.Contains( start.StoryNo ) && !ings.ContainsValue( start ) ) {
				UIPCStoryList uiStoryList = NGUITools.AddChild( _tableStoryList.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct( "UIPCStoryList" ) ).GetComponent<UIPCStoryList>();
				uiStoryList.PCStory	= start;
				uiStoryList.StoryNo	= start.StoryNo;
				uiStoryList.Complete= false;
				uiStoryList.SetCallback( ()=> {
					OnBtnDetailStory( uiStoryList );
				});
			}
		}
		
		_tableStoryList.Reposition();
		_tableStoryList.repositionNow	= true;
	}
#		endregion

	/// <summary>
	/// Only sets the field, so it affects the list only if called before Start or before the next
	/// OnBtnStoryListView.
	/// </summary>
	public void SetPcSelectStory( Table_PCStory select ) {
		_selectedPc = select;
	}
}
