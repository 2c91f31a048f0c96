/*
 * Once at Start, sets this object's MeshRenderer sorting order to renderingOrder and its
 * renderer's sorting layer to layerName.
 */
using UnityEngine;

public class Font2DLayer : MonoBehaviour
{
    public string layerName;
    public int renderingOrder = 30;
    
	void Start ()
	{
	    SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer> ();
	    gameObject.GetComponent<MeshRenderer>().sortingOrder = renderingOrder;
	    gameObject.GetComponent<Renderer>().sortingLayerName = layerName;
	}
}
