/*
 * Shows one shared tooltip with a creature's name, level and HP. The tooltip is created on first
 * use from the UICreatureTooltip prefab under the first UIRoot and reused after that, and Update
 * hides it when mouse button 0 is released.
 */
using UnityEngine;

// the tooltip of a held creature (closed when the touch ends)
public class UICreatureTooltip : MonoBehaviour
{
	[SerializeField] private UILabel _lblName;
	[SerializeField] private UILabel _lblLevel;
	[SerializeField] private UILabel _lblHp;
	[SerializeField] private UISlider _sliderHp;

	private static UICreatureTooltip mInstance;

	public static void Show(Creature creature)
	{
		if (mInstance == null)
			mInstance = NGUITools.AddChild(UIRoot.list[0].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("UICreatureTooltip")).GetComponent<UICreatureTooltip>();
		mInstance.gameObject.SetActive(true);
		mInstance._lblName.text = creature.GetName();
		mInstance._lblLevel.text = creature.GetLevel();
		mInstance._lblHp.text = creature.GetCurrentHPString();
		mInstance._sliderHp.value = creature.GetCurrentHpSlider();
	}

	void Update()
	{
		if (Input.GetMouseButtonUp(0))
			gameObject.SetActive(false);
	}
}
