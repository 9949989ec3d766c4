// Stand-in for EasyTouch: its touch events, raised by Touch for the host and the tests.
using System;
using UnityEngine;

public class Gesture
{
	public Vector2 position;
	public GameObject pickObject;
}

public static class EasyTouch
{
	public static event Action<Gesture> On_TouchStart, On_DragStart, On_Drag, On_DragEnd, On_TouchUp;
	static GameObject picked;

	public static GameObject GetCurrentPickedObject(int fingerIndex) => picked;

	// A touch on a picked object at a screen point, moved to another and released; a tap when they are equal.
	// An inactive object gets no touch.
	public static void Touch(GameObject pick, Vector2 from, Vector2 to)
	{
		picked = pick != null && pick.activeSelf ? pick : null;
		On_TouchStart?.Invoke(new Gesture { position = from, pickObject = picked });
		if (from != to)
		{
			Gesture drag = new Gesture { position = to, pickObject = picked };
			On_DragStart?.Invoke(new Gesture { position = from, pickObject = picked });
			On_Drag?.Invoke(drag);
			On_DragEnd?.Invoke(drag);
		}
		On_TouchUp?.Invoke(new Gesture { position = to, pickObject = picked });
		picked = null;
	}
}
