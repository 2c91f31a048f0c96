using UnityEngine;

public class renderingUISprite : MonoBehaviour {
	public int renderQueue = 3000;

	void Start () {
		UISprite sprite = GetComponent<UISprite>();
		// Needs a UISprite here; its Renderer's material receives renderQueue.
		sprite.GetComponent<Renderer> ().material.renderQueue = this.renderQueue; 
		
	}
}
