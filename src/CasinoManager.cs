/*
 * At Start, switches on the casino's decorations: the neon animation, the wheel rotation and every
 * animateSprite on this object, all set to loop. The free-chip marker shows only when chips remain
 * and the planet is the player's own. showCasinoInfo forwards to PlanetGUIControl.
 */
using UnityEngine;

public class CasinoManager : MonoBehaviour {
	public tk2dSpriteAnimator aniCasinoNeon;
	public GameObject WheelRotate;
	public GameObject UI_Chip;

	internal int remainedTime = 0;
	private float timeNow = 0;
	private float resetTime = 0;
	
	private int ticketingStatus = 0;

	void Start()
	{
		setCasinoActive();
	}
	
	public void setCasinoActive()
	{
		animateSprite[] Anim = this.gameObject.GetComponents<animateSprite> ();
		
		aniCasinoNeon.Play ();
		WheelRotate.GetComponent<rotateObject> ().enabled = true;
		
		for (int i = 0; i < Anim.Length; i++) {
			Anim[i].animateLoop = true;
			Anim[i].enabled = true;
		}
		
		if (GameStateManager.instance.getCasinoFreeChip () > 0) {
			if (PlanetGUIControl.instance.isMyPlanet) {
				UI_Chip.SetActive (true);
			} else {
				UI_Chip.SetActive (false);
			}
		} else {
			UI_Chip.SetActive (false);
		}
	}
	
	public void showCasinoInfo()
	{
		PlanetGUIControl.instance.showCasinoInfo ();
	}
}
