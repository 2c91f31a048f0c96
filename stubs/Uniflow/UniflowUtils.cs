// Working replacement for Uniflow's UniflowUtils: perspective camera frustum maths.
using UnityEngine;

public static class UniflowUtils
{
	/// <summary>The camera's full horizontal field of view, in radians.</summary>
	public static float HorizontalFOV(Camera cam)
	{
		return 2f * Mathf.Atan(Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad) * cam.aspect);
	}

	/// <summary>The distance from the camera at which the frustum's half height equals the given half height.</summary>
	public static float DistanceToCameraFromFrustumHeight(Camera cam, float halfHeight)
	{
		return halfHeight / Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
	}
}
