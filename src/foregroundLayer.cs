using UnityEngine;

/// <summary>
/// Once, at Start, sets this object's MeshRenderer sortingOrder to renderingOrder, which defaults
/// to 30.
/// </summary>
public class foregroundLayer : MonoBehaviour {
	public int renderingOrder = 30;
	
	void Start () {
		this.gameObject.GetComponent<MeshRenderer> ().sortingOrder = this.renderingOrder; 
	}
}
