/*
 * Instance lazily adds the prefab under the first UIRoot, and Show fills the labels and activates
 * it. AddEffect appends UIDialogIcon rows to the effect table, tracked in the static mEffects
 * list, and AddEffectClear destroys them. Update hides the tooltip on the frame the left button or
 * touch is released.
 */
using System.Collections.Generic;
using UnityEngine;

// the tooltip of a held skill button (closed when the touch ends)
public class UISkillToolTip : MonoBehaviour
{
	[SerializeField] private UILabel _lblTitle;
	[SerializeField] private UILabel _lblDesc;
	[SerializeField] private UILabel _lblActionPoint;
	[SerializeField] private UITexture _texIcon;
	[SerializeField] private UISprite _sprAttr;
	[SerializeField] private UISlider _sliderExp;
	[SerializeField] private UITable _tableEffect;

	private static UISkillToolTip mInstance;
	/// <summary>
	/// The list is static, so rows stay tracked until AddEffectClear runs.
	/// </summary>
	private static List<GameObject> mEffects = new List<GameObject>();

	private static UISkillToolTip Instance
	{
		get
		{
			// At least one UIRoot must exist, or list[0] fails.
			if (mInstance == null)
				mInstance = NGUITools.AddChild(UIRoot.list[0].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("UISkillToolTip")).GetComponent<UISkillToolTip>();
			return mInstance;
		}
	}

	public static void AddEffectClear()
	{
		foreach (GameObject go in mEffects)
			Destroy(go);
		mEffects.Clear();
	}

	public static void AddEffect(string desc, int leftCount, string iconName)
	{
		UITable table = Instance._tableEffect;
		GameObject go = NGUITools.AddChild(table.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIDialogIcon"));
		// A leftCount of 3 shows "desc (3)", while 0 or less shows desc alone.
		string turn = leftCount > 0 ? " (" + leftCount + ")" : string.Empty;
		go.GetComponent<UIDialogIcon>().SetDialogItem(iconName, desc + turn);
		mEffects.Add(go);
		// Marks the table for relayout so the new row takes its place.
		table.repositionNow = true;
	}

	public static void Show(string desc, string title, string actionPoint, string iconName, string attrIconName, float expRate)
	{
		UISkillToolTip tip = Instance;
		tip.gameObject.SetActive(true);
		tip._lblDesc.text = desc;
		tip._lblTitle.text = title;
		tip._lblActionPoint.text = actionPoint;
		tip._texIcon.mainTexture = SingleTon<ResourceManager>.Instance.LoadSkillIconTexture(iconName);
		tip._sprAttr.spriteName = attrIconName;
		tip._sliderExp.value = expRate;
	}

	void Update()
	{
		if (Input.GetMouseButtonUp(0))
			gameObject.SetActive(false);
	}
}
