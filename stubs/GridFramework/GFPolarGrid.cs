// Working replacement for Grid Framework's polar grid (GFPolarGrid, GFAngleMode): polar maths in the grid
// object's local XY plane. Rings every `radius`, `sectors` equal sectors counted counter-clockwise from local +X.
using UnityEngine;

public enum GFAngleMode { radians, degrees }

public class GFPolarGrid : MonoBehaviour
{
	public float radius = 1f;
	public int sectors = 8;

	/// <summary>Polar angle of a world point, in radians [0, 2π) or degrees [0, 360).</summary>
	public float World2Angle(Vector3 world) { return World2Angle(world, GFAngleMode.radians); }
	public float World2Angle(Vector3 world, GFAngleMode mode)
	{
		Vector3 l = transform.InverseTransformPoint(world);
		float a = Mathf.Atan2(l.y, l.x);
		if (a < 0f) a += 2f * Mathf.PI;
		if (a >= 2f * Mathf.PI) a = 0f;
		return mode == GFAngleMode.degrees ? a * Mathf.Rad2Deg : a;
	}

	/// <summary>Continuous sector of a world point in [0, sectors); sector k spans [k, k+1). Sectors have no
	/// angle unit, so the mode does not change the result.</summary>
	public float World2Sector(Vector3 world) { return World2Sector(world, GFAngleMode.radians); }
	public float World2Sector(Vector3 world, GFAngleMode mode)
	{
		float s = World2Angle(world) / (2f * Mathf.PI) * sectors;
		// A point put on a whole or half sector (where objects snap) reads that number back, not the float error beside it.
		float snapped = Mathf.Round(s * 2f) / 2f;
		if (Mathf.Abs(s - snapped) < 0.001f) s = snapped;
		return s >= sectors ? s - sectors : s;
	}

	/// <summary>Rotation turned by the point's polar angle about the grid's Z axis: local +X points outward.</summary>
	public Quaternion World2Rotation(Vector3 world)
	{
		return transform.rotation * Quaternion.Euler(0f, 0f, World2Angle(world, GFAngleMode.degrees));
	}

	/// <summary>Grid coordinates: x = distance from the centre in rings (radius units), y = sector, z = local depth.</summary>
	public Vector3 WorldToGrid(Vector3 world)
	{
		Vector3 l = transform.InverseTransformPoint(world);
		return new Vector3(new Vector2(l.x, l.y).magnitude / radius, World2Sector(world), l.z);
	}

	public Vector3 GridToWorld(Vector3 grid)
	{
		float a = grid.y / sectors * 2f * Mathf.PI, r = grid.x * radius;
		return transform.TransformPoint(new Vector3(Mathf.Cos(a) * r, Mathf.Sin(a) * r, grid.z));
	}

	/// <summary>Puts the transform on the first ring at a (fractional) sector, keeping its depth; rotation untouched.</summary>
	public void AlignSectorTransform(Transform t, float sector)
	{
		t.position = GridToWorld(new Vector3(1f, sector, WorldToGrid(t.position).z));
	}

	/// <summary>Snaps to the nearest sector centre (k + 0.5) on the nearest ring (never the centre) and turns outward.</summary>
	public void AlignRotateTransform(Transform t) { Snap(t, false); }

	/// <summary>Snaps to the nearest sector boundary (a whole sector) on the nearest ring and turns outward.</summary>
	public void AlignRotateTransformEven(Transform t) { Snap(t, true); }

	/// <summary>Turns the transform outward at its position (see World2Rotation); position untouched.</summary>
	public void RotateTransform(Transform t) { t.rotation = World2Rotation(t.position); }

	void Snap(Transform t, bool boundary)
	{
		Vector3 g = WorldToGrid(t.position);
		g.x = Mathf.Max(1f, Mathf.Round(g.x));
		g.y = boundary ? Mathf.Round(g.y) : Mathf.Floor(g.y) + 0.5f;
		t.position = GridToWorld(g);
		RotateTransform(t);
	}
}
