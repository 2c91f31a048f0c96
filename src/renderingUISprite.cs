using UnityEngine;

public class renderingUISprite : MonoBehaviour {
	public int renderQueue = 3000;

	void Start () {
		UISprite sprite = GetComponent<UISprite>();
		// Needs a UISprite here; its Renderer receives renderQueue as sortingLayerID.
		sprite.GetComponent<Renderer> ().sortingLayerID = this.renderQueue; 
		
	}
}
