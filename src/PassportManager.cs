using UnityEngine;
using System.Collections;

/// <summary>
/// Level marker of a rolling map (PassportPrefab###). The marker just after a landmark pops when
/// the map scrolls on to it.
/// </summary>
public class PassportManager : MonoBehaviour
{
	public IEnumerator animateNewLevel(float delay = 0.0f)
	{
		yield return new WaitForSeconds(delay);
		
		SoundManager.instance.playMapSound(4);
		iTween.PunchScale(gameObject, iTween.Hash("time", 1.0f, "amount", new Vector3 (1.0f, 1.0f, 1.0f)));
	}
}
