using UnityEngine;

[RequireComponent (typeof (SpriteRenderer))]
[RequireComponent (typeof (ParticleSystem))]

public class renderingLayer : MonoBehaviour {
	public string layerName;
	
	void Start () {
		SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer> ();
		spriteRenderer.sortingLayerName = this.layerName;
		// The particle renderer takes the sprite's sorting layer and order after the sorting
		// layer name is set.
		GetComponent<ParticleSystem> ().GetComponent<Renderer> ().sortingLayerID = spriteRenderer.sortingLayerID; 
		GetComponent<ParticleSystem> ().GetComponent<Renderer> ().sortingOrder = spriteRenderer.sortingOrder; 


	}
}
