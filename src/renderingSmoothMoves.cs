using UnityEngine;

/// <summary>
/// Once, at Start, copies renderQueue into the sortingOrder of this object's renderer. It needs a
/// SkinnedMeshRenderer on the object.
/// </summary>
public class renderingSmoothMoves : MonoBehaviour {
	public int renderQueue = 1;

	void Start () {
		SkinnedMeshRenderer skinnedMeshRenderer = GetComponent<SkinnedMeshRenderer>();
		skinnedMeshRenderer.GetComponent<Renderer> ().sortingOrder = this.renderQueue; 

	}
}
