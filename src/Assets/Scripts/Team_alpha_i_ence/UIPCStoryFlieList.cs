/*
 * Builds the step column for one PC story. The first row added sets the character icon. Each row
 * creates a step under the position object for its row, and all steps are kept in FileListStep for
 * lookup by key.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UIPCStoryFlieList : MonoBehaviour {
	[SerializeField]
	private UITable 	_table;
	[SerializeField]
	private UITexture _texIcon;

	[SerializeField]
	private GameObject[]	_goStepPos;

	private Table_PCStory _tablePcStory;

	public List<UIPCStoryFileListStep> FileListStep = new List<UIPCStoryFileListStep>();

	public UIPCStoryFileListStep AddStory(Table_PCStory tablePcStory, Action<Table_PCStory> callback){
		// Only the first row sets the icon; rows added later do not change it.
		if(_tablePcStory == null){
			_tablePcStory = tablePcStory;
			var iconName = tablePcStory.StoryFileCharIcon;
			_texIcon.mainTexture = SingleTon<ResourceManager>.Instance.LoadPcInvenTexture( iconName );
		}
		// StoryFileRowPos counts from 1, so row 1 goes under _goStepPos[0]; it must lie between 1
		// and the array length.
		var step = NGUITools.AddChild(_goStepPos[tablePcStory.StoryFileRowPos - 1], SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIPCStoryFileListStep")).GetComponent<UIPCStoryFileListStep>();
		// The wrapper calls the given callback, so that callback must not be null when a step is
		// selected.
		step.SetCallBack(tablePcStory, t=>{ callback(t); });
		FileListStep.Add(step);
		return step;
	}

	public UIPCStoryFileListStep GetFindStep(string key){
		// Returns the first step whose row key matches, or null when none does.
		return FileListStep.Find(f => string.Equals(f.TablePCStory.Key, key) == true);
	}
}
