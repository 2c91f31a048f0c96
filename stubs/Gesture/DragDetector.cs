// Working replacement for Input.Touches' DragDetector: while enabled, turns the engine's Input (mouse buttons
// 0/1, one or two touches) into Gesture drag, two-finger drag and pinch events each frame.
using System.Collections.Generic;
using UnityEngine;

public class DragDetector : MonoBehaviour
{
	bool mouseTracked;
	Vector2 lastMouse;
	Dictionary<int, Vector2> lastTouches = new Dictionary<int, Vector2>();

	// Nothing is carried over a disabled spell, so re-enabling never reports a jump.
	void OnEnable() { mouseTracked = false; lastTouches.Clear(); }

	void Update()
	{
		if (Input.touchCount > 0) { mouseTracked = false; Touches(); return; }
		lastTouches.Clear();
		Vector2 mouse = Input.mousePosition;
		int button = Input.GetMouseButton(0) ? 0 : Input.GetMouseButton(1) ? 1 : -1;
		if (button < 0) { mouseTracked = false; return; }
		if (mouseTracked && mouse != lastMouse) Gesture.Dragging(new DragInfo(mouse - lastMouse, button, true, mouse));
		mouseTracked = true;
		lastMouse = mouse;
	}

	void Touches()
	{
		var now = new Dictionary<int, Vector2>();
		var moved = new List<Touch>();
		var deltas = new List<Vector2>();
		foreach (Touch t in Input.touches)
		{
			if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) continue;
			Vector2 before;
			if (lastTouches.TryGetValue(t.fingerId, out before)) { moved.Add(t); deltas.Add(t.position - before); }
			now[t.fingerId] = t.position;
		}
		if (now.Count == 1 && moved.Count == 1 && deltas[0] != Vector2.zero)
			Gesture.Dragging(new DragInfo(deltas[0], moved[0].fingerId, false, moved[0].position));
		else if (now.Count == 2 && moved.Count == 2)
		{
			Vector2 a = moved[0].position, b = moved[1].position, d0 = deltas[0], d1 = deltas[1];
			if (Vector2.Dot(d0, d1) > 0f)
				Gesture.MFDragging(new DragInfo((d0 + d1) * 0.5f, moved[0].fingerId, false, (a + b) * 0.5f));
			else
			{
				float closer = Vector2.Distance(a - d0, b - d1) - Vector2.Distance(a, b);
				if (closer != 0f) Gesture.Pinch(new PinchInfo(closer));
			}
		}
		lastTouches = now;
	}
}
