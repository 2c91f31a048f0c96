/*
 * Animates a map landmark unlocking. setLandmarkDot shows or hides every path dot at once.
 * animateNewLevel reveals the dots one by one with a punch, then pops the landmark with a particle
 * burst and sound, and optionally reveals a bonus object afterwards. showNowEffect spawns that
 * burst as a child of this object.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class LMAnimManager : MonoBehaviour
{
	public GameObject LandmarkObjectA;
	public GameObject LandmarkName;
	
	public GameObject[] Dot_Active;
	
	private GameObject effectInstance;
	
	/// <summary>
	/// Defaults to false, so calling it with no argument hides every dot.
	/// </summary>
	public void setLandmarkDot(bool active = false)
	{
		for(int i=0 ; i<Dot_Active.Length ; i++)
		{
			Dot_Active[i].SetActive(active);
		}
	}
	
	public IEnumerator animateNewLevel(float delay = 0.0f, GameObject bonusObject = null)
	{
		yield return new WaitForSeconds(delay);
		
		for(int i=0 ; i<Dot_Active.Length ; i++)
		{
			SoundManager.instance.playCommonSound(0);
			
			Dot_Active[i].SetActive(true);
			iTween.PunchScale(Dot_Active[i].gameObject, iTween.Hash("time", 1.0f, "amount", new Vector3 (1.0f, 1.0f, 1.0f)));
			// Each dot adds 0.3 s, so with 4 dots the landmark appears 1.2 s after the initial
			// delay.
			yield return new WaitForSeconds(0.3f);
		}
		
		LandmarkObjectA.SetActive(true);
		
		// The burst runs as its own coroutine, so the landmark punch and sound start without
		// waiting for it.
		StartCoroutine(showNowEffect());
		SoundManager.instance.playMapSound(5);
		iTween.PunchScale(LandmarkObjectA.gameObject, iTween.Hash("time", 1.2f, "amount", new Vector3 (1.0f, 1.0f, 1.0f), "delay", 0.1f));
		
		if(bonusObject != null)
		{
			// The bonus object pops 2.5 s after the landmark, well after the landmark's 0.1 + 1.2
			// s punch has ended.
			yield return new WaitForSeconds(2.5f);
			
			SoundManager.instance.playMapSound(3);
			bonusObject.SetActive(true);
			iTween.PunchScale(bonusObject, iTween.Hash("time", 1.2f, "amount", new Vector3 (1.0f, 1.0f, 1.0f)));
		}
	}
	
	private IEnumerator showNowEffect()
	{
		// A new effect is spawned on every call and stored here, replacing any earlier reference.
		this.effectInstance = (GameObject) Instantiate(MapGUIControl.instance.effectLandmarkComeOut, this.transform.position, Quaternion.identity);
		
		effectInstance.transform.parent = this.transform;
		effectInstance.transform.localScale = new Vector3(1, 1, 1);
		effectInstance.transform.localPosition = new Vector3(0, 0, -10);
		
		effectInstance.GetComponent<ParticleSystem>().Play();
		effectInstance.GetComponent<ParticleSystem>().Stop();
		
		// The system is started and stopped at once, then started again 0.1 s later.
		yield return new WaitForSeconds(0.1f);
		
		effectInstance.GetComponent<ParticleSystem>().Play();
	}
}
