/*
 * Controls the overlay prefab: hideRoot makes the root panel transparent and swaps the loading
 * panel for the network-check panel, and startFadeIn raises alpha from 0 to 1 over 0.5 s.
 */
using UnityEngine;

public class SceneResumeManager : MonoBehaviour
{
	public UIPanel 		UI_Root;
	
	public GameObject	UI_Loading;
	public GameObject	UI_NetworkCheck;
	public GameObject	Modal_BG;
	
	public void showNetworkCheck()
	{
		UI_Loading.SetActive(false);
		UI_NetworkCheck.SetActive(true);
	}
	
	public void hideRoot()
	{
		UI_Root.alpha = 0.0f;
		showNetworkCheck();
	}
	
	public void startFadeIn()
	{
		iTween.ValueTo(gameObject, iTween.Hash( "from", 0.0f, "to", 1.0f, "time", 0.5f, "easetype", "linear", "onupdate", "setAlpha") );
	}
	
	/// <summary>
	/// iTween calls this by name through "onupdate", so renaming it silently stops the fade.
	/// </summary>
	private void setAlpha(float newAlpha)
	{
		UI_Root.alpha = newAlpha;
	}
}
