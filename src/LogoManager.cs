/*
 * Fades the logo background and then loads the postLoading scene asynchronously;
 * AppConfig.publisherOP 1 gets a slower fade.
 */
using UnityEngine;
using System.Collections;

public class LogoManager : MonoBehaviour
{
	public UIWidget BG_Logo;
	
	public GameObject LogoCubeBG;
	
	IEnumerator Start()
	{
		if(AppConfig.publisherOP == 1)
		{
			iTween.ValueTo(this.gameObject, iTween.Hash("from", 0.8f, "to", 0.0f, "time", 1.8f, "easetype", "linear", "onupdate", "setAlpha", "delay", 0.85f));
			// The fade ends at 0.85 + 1.8 = 2.65 s, but the cube appears at 1.75 s, mid-fade; the
			// scene load begins at 3.1 s, or 2.5 s on the other path.
			yield return new WaitForSeconds(1.75f);
		}
		else
		{
			iTween.ValueTo(this.gameObject, iTween.Hash("from", 0.8f, "to", 0.0f, "time", 1.5f, "easetype", "linear", "onupdate", "setAlpha", "delay", 0.55f));
			yield return new WaitForSeconds(1.15f);
		}
		
		LogoCubeBG.SetActive(true);
		yield return new WaitForSeconds(1.35f);
		
		Application.LoadLevelAsync("postLoading");
	}
	
	/// <summary>
	/// iTween calls this by name on each fade update.
	/// </summary>
	private void setAlpha(float newAlpha)
	{
		BG_Logo.alpha = newAlpha;
	}
}
