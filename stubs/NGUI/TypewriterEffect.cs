// Replaces NGUI's TypewriterEffect (NGUI is not here): shows the text of its label a few characters a second (a [tag] at once), then runs onFinished.
using System.Collections.Generic;
using UnityEngine;

public class TypewriterEffect : MonoBehaviour
{
	public int charsPerSecond = 20;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	UILabel mLabel;
	string mFullText = "";
	int mIndex;
	float mBudget;
	bool mActive;

	public void ResetToBeginning()
	{
		if (mLabel == null) mLabel = GetComponent<UILabel>();
		if (mLabel == null) return;
		mFullText = mLabel.text;
		mIndex = 0;
		mBudget = 0f;
		mActive = true;
		mLabel.text = "";
	}

	public void Finish()
	{
		if (!mActive) return;
		mActive = false;
		mLabel.text = mFullText;
		EventDelegate.Execute(onFinished);
	}

	void OnEnable() => ResetToBeginning();

	void Update()
	{
		if (!mActive) return;
		mBudget += charsPerSecond * Time.deltaTime;
		while (mBudget >= 1f && mIndex < mFullText.Length)
		{
			int close = mFullText[mIndex] == '[' ? mFullText.IndexOf(']', mIndex) : -1;
			if (close > 0) mIndex = close + 1;
			else
			{
				mIndex++;
				mBudget -= 1f;
			}
		}
		mLabel.text = mFullText.Substring(0, mIndex);
		if (mIndex >= mFullText.Length) Finish();
	}
}
