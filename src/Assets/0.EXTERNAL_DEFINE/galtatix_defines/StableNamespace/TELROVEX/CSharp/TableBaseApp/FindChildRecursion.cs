using UnityEngine;

public static class FindChildRecursion
{
	// the first descendant of that name, searched depth first (null if none)
	public static Transform FindEnd(this Transform parent, string name)
	{
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			if (child.name == name)
				return child;
			Transform found = FindEnd(child, name);
			if (found != null)
				return found;
		}
		return null;
	}
}
