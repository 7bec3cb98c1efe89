using System.Collections.Generic;
using UnityEngine;

// the touches of this frame; a touch that has moved is a drag
public class CustomInputController : MonoSingleton<CustomInputController> {

	public class CustomeTouch
	{
		public Touch touch;
		public bool drag;
	}

	public List<CustomeTouch> m_listTouch = new List<CustomeTouch>();

	void Update()
	{
		List<CustomeTouch> list = new List<CustomeTouch>();
		foreach (Touch t in Input.touches)
		{
			CustomeTouch old = m_listTouch.Find(c => c.touch.fingerId == t.fingerId);
			bool drag = t.phase != TouchPhase.Began && old != null && (old.drag || t.phase == TouchPhase.Moved);
			list.Add(new CustomeTouch { touch = t, drag = drag });
		}
		m_listTouch = list;
	}
}
