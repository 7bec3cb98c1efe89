using UnityEngine;

public static class FindChildRecursion
{
	// the first descendant of that name, searched depth first (else what Find gives: null, or a placeholder's part of that name)
	public static Transform FindEnd(this Transform parent, string name)
	{
		return Descendant(parent, name) ?? parent.Find(name);
	}

	static Transform Descendant(Transform parent, string name)
	{
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			if (child.name == name)
				return child;
			Transform found = Descendant(child, name);
			if (found != null)
				return found;
		}
		return null;
	}
}
