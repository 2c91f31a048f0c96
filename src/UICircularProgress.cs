/*
 * Maps progress 0–1 onto the shader's _Amount range 0.5–1. For example, 0.5 gives 0.75.
 */
using UnityEngine;

public class UICircularProgress : MonoBehaviour {

	public UICircularProgress()
	{
	}
	
	public void setProgress(float progress)
	{
        GetComponent<Renderer>().material.SetFloat("_Amount", 0.5f + progress/2);
    }
}
