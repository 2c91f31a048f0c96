/*
 * Animates a quest-win window: after a short pause it bounces into place, then the first key slot
 * plays its get animation and the background modal is hidden. Closing slides the window off to the
 * right and hides the puzzle sub modal and the result popup's modal button. It then destroys the
 * window.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class PuzzleBonusQWinManager : MonoBehaviour {

	public UILabel LB_Title;
	public UILabel LB_BTNConfirm;
	public UILabel LB_GoalDesc;
	public UILabel LB_KeyCount;

	/// <summary>
	/// KeyActive and KeyBG are indexed in parallel by animateKeyGet; Start animates index 0 only.
	/// </summary>
	public GameObject[] KeyActive;
	public UISprite[] KeyBG;

	public GameObject effectKeyGet;
	public GameObject BG_Modal;
		
	IEnumerator Start() {
		LB_Title.text = Language.Get("T_QUESTWIN", "Sheet1");
		LB_BTNConfirm.text = Language.Get("T_CONFIRM", "Sheet1");
		LB_GoalDesc.text = Language.Get("T_QUESTWINDESC", "Sheet1");

		int getKeyCount = LevelStructure.instance.bonusQKeyCount;
		int nowKeyCount = GameStateManager.instance.getMyBonusQKeyCount();

		LB_KeyCount.text = "x" + getKeyCount;

		yield return new WaitForSeconds(0.3f);

		SoundManager.instance.playPuzzleSound(2);

		HOTween.To(transform, 0.7f, new TweenParms()
		           .Prop("localPosition", new Vector3(0f, -35f, 0f))
		           .Ease(EaseType.EaseOutBounce));
		
		yield return new WaitForSeconds(1f);

		StartCoroutine(animateKeyGet(0));
		BG_Modal.SetActive(false);
    }

	public IEnumerator animateKeyGet(int index) {
		KeyActive[index].SetActive(true);
		// Starts at 3.5 times size so the following tween bounces it down to normal scale.
		KeyActive[index].transform.localScale = new Vector3(3.5f, 3.5f, 3.5f);

		yield return new WaitForSeconds(0.1f);

		SoundManager.instance.playCommonSound(7);

		HOTween.To(KeyActive[index].transform, 0.35f, new TweenParms()
		           .Prop("localScale", new Vector3(1f, 1f, 1f))
		           .Ease(EaseType.EaseOutBounce));
		
		yield return new WaitForSeconds(0.2f);

		// The key's background switches to the green board only after the scale tween has begun,
		// and the effect spawns at that background's position.
		KeyBG[index].spriteName = "optionQ mini board green";
		Instantiate(effectKeyGet,
		            KeyBG[index].transform.transform.position,
		            Quaternion.identity);
	}

	public void closeDialog() {
		SoundManager.instance.playCommonSound(0);

		HOTween.To(this.transform, 0.35f, new TweenParms()
		           .Prop("localPosition", new Vector3(1400f, -35f, 0f))
		           .Ease(EaseType.EaseInBack));

		// This runs on this object, so its 0.4-second delay must end before the 1-second Destroy.
		StartCoroutine(hideSubModal(0.4f));
		
		Destroy(this.gameObject, 1f);
	}

	public IEnumerator hideSubModal(float delay = 0f) {
		yield return new WaitForSeconds(delay);
		
		PuzzleGUIControl.instance.Container_Modal_Sub.SetActive(false);
		// Finds the result popup by object name, so that object must be active in the scene when
		// this runs.
		GameObject.Find("PopUp_Result").GetComponent<PuzzleResultManager>().BTN_Modal.SetActive(false);
	}
}
