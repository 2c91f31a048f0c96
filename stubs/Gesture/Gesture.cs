// Working replacement for the Input.Touches gesture events (Gesture, DragInfo, PinchInfo): static events that
// DragDetector raises from the engine's Input.
using UnityEngine;

public delegate void DraggingHandler(DragInfo dragInfo);
public delegate void PinchHandler(PinchInfo pinchInfo);

public static class Gesture
{
	/// <summary>One finger, or a held mouse button (index = button), moved this frame.</summary>
	public static event DraggingHandler onDraggingE;
	/// <summary>Two fingers moved the same way this frame (delta = their mean motion).</summary>
	public static event DraggingHandler onMFDraggingE;
	/// <summary>Two fingers moved apart or together this frame.</summary>
	public static event PinchHandler onPinchE;

	internal static void Dragging(DragInfo info) { if (onDraggingE != null) onDraggingE(info); }
	internal static void MFDragging(DragInfo info) { if (onMFDraggingE != null) onMFDraggingE(info); }
	internal static void Pinch(PinchInfo info) { if (onPinchE != null) onPinchE(info); }
}

public class DragInfo
{
	/// <summary>Screen-pixel motion since the previous frame.</summary>
	public Vector2 delta;
	/// <summary>The mouse button, or the finger id for touches.</summary>
	public int index;
	public bool isMouse;
	/// <summary>Current screen position (the fingers' midpoint for a two-finger drag).</summary>
	public Vector2 pos;
	public DragInfo(Vector2 delta, int index, bool isMouse, Vector2 pos) { this.delta = delta; this.index = index; this.isMouse = isMouse; this.pos = pos; }
}

public class PinchInfo
{
	/// <summary>Pixels the two fingers came closer this frame: positive when pinching in (zoom out), negative when spreading.</summary>
	public float magnitude;
	public PinchInfo(float magnitude) { this.magnitude = magnitude; }
}
