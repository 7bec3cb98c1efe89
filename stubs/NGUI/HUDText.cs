// Replaces NGUI's HUDText add-on (NGUI is not here): floating texts, each a label that rises, stays, fades out and goes; at most max_count at once.
using System.Collections.Generic;
using UnityEngine;

public class HUDText : MonoBehaviour
{
	public int max_count = 10;

	class Entry
	{
		public UILabel label;
		public float time;
		public float stay;
	}

	readonly List<Entry> mList = new List<Entry>();

	public void Add(object obj, Color c, float stayDuration)
	{
		GameObject go = NGUITools.AddChild(gameObject);
		go.name = "HUDText";
		UILabel label = go.AddComponent<UILabel>();
		label.text = obj != null ? obj.ToString() : "";
		label.color = c;
		mList.Add(new Entry { label = label, stay = stayDuration });
		while (mList.Count > max_count) Remove(0);
	}

	void Remove(int i)
	{
		if (mList[i].label != null) Destroy(mList[i].label.gameObject);
		mList.RemoveAt(i);
	}

	void Update()
	{
		for (int i = mList.Count - 1; i >= 0; i--)
		{
			Entry e = mList[i];
			e.time += Time.deltaTime;
			if (e.label == null || e.time >= e.stay + 1f)
			{
				Remove(i);
				continue;
			}
			e.label.transform.localPosition = new Vector3(0f, 50f * Mathf.Min(e.time, 1f), 0f);
			e.label.alpha = e.time <= e.stay ? 1f : 1f - (e.time - e.stay);
		}
	}
}
