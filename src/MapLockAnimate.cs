using UnityEngine;
using System.Collections;
using Holoville.HOTween;

/// <summary>
/// The lock over a world map thumbnail (MainMapControl.mapLock): it shakes, shrinks away and is
/// turned off when the map is unlocked.
/// </summary>
public class MapLockAnimate : MonoBehaviour
{
	public IEnumerator animateMapLock()
	{
		iTween.ShakeRotation(gameObject, iTween.Hash("z", 15.0f, "time", 0.8f));
		
		yield return new WaitForSeconds(0.8f);
		
		HOTween.To(transform, 0.4f, new TweenParms().Prop("localScale", new Vector3(0f, 0f, 0f), false).Ease(EaseType.EaseInBack));
		
		yield return new WaitForSeconds(0.4f);
		
		gameObject.SetActive(false);
	}
}
