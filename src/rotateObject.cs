using UnityEngine;

/// <summary>
/// Spins the object about z at zSpeed degrees per second. Multiplying by deltaTime keeps the rate
/// frame-rate independent.
/// </summary>
public class rotateObject : MonoBehaviour {
	public float zSpeed;

	void Update () {
		transform.Rotate (0, 0, zSpeed * Time.deltaTime);
	}
}
