/*
 * Shows a localized deploy-complete alarm with two ways out: close, which hides the planet modal,
 * or keep playing the puzzle. Continuing opens the ticket request popup when the puzzle status is
 * anything but 0. Otherwise it records the current level as the start level and slides in the
 * puzzle-starting UI. Both paths shrink the popup and destroy it after a delay.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using System.Collections.Generic;

public class PopUpAlarmDeployComplete : MonoBehaviour {

    public UILabel LB_Title;
    public UILabel LB_BTNConfirm;
    public UILabel LB_BTNCancel;
    public UILabel LB_Desc;
    public UILabel LB_Desc2;

	// Use this for initialization
	void Start () {

        LB_Title.text = Language.Get("T_ALARM", "Sheet1");
        LB_BTNConfirm.text = Language.Get("T_CONFIRM", "Sheet1");
        LB_BTNCancel.text = Language.Get("T_CANCEL", "Sheet1");
        LB_Desc.text = Language.Get("DEPLOY_COMPLETE", "Sheet1");
        LB_Desc2.text = Language.Get("DEPLOY_COMPLETE2", "Sheet1");

	}

    // BTN Clicked
    public void closePopUp()
    {
        SoundManager.instance.playCommonSound(0); //B_016_07

        HOTween.To(gameObject.transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(0, 0, 0), false).Ease(EaseType.EaseInBack));
        
        // The coroutine is started on this object, so it stops once this object is destroyed. The
        // Destroy at 0.35 s comes after both its 0.2 s delay and the 0.2 s shrink.
        StartCoroutine(PlanetGUIControl.instance.hidePlanetModal(0.2f));
        Destroy(gameObject, 0.35f);
    }

    public void keepPuzzlePlay()
    {
        SoundManager.instance.playCommonSound(0); //B_016_07
        HOTween.To(gameObject.transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(0, 0, 0), false).Ease(EaseType.EaseInBack));

        if(GameStateManager.instance.getMyPuzzleStatus() != 0) // 0 : NO(NOT END), 1 : YES(Ready for GAME), 2 : FINISH, 3 : FAILED
        {
            // This coroutine also runs on this object, so it has to finish before the Destroy at
            // 0.65 s below.
            StartCoroutine(openPopupTicketRequest(0.0f));
        }
        else
        {
            int levelNo = GameStateManager.instance.getMyPuzzleLevel();
            GameStateManager.instance.setMyPuzzleStartAt(levelNo);

            GameObject PopUpPuzzleStarting = (GameObject)Instantiate(PlanetGUIControl.instance.PuzzleStarting);
            PopUpPuzzleStarting.name = "PuzzleStartingUI";
            PopUpPuzzleStarting.transform.parent = GameObject.Find("UI Root").transform;
            PopUpPuzzleStarting.transform.localScale = new Vector3(1, 1, 1);
            // Starts off-screen at y 1100 and slides to y -45 after 0.3 s. It is parented to UI
            // Root, so it outlives this popup.
            PopUpPuzzleStarting.transform.localPosition = new Vector3(0, 1100, 0);
            HOTween.To(PopUpPuzzleStarting.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(0, -45, -200), false).Ease(EaseType.EaseOutBack).Delay(0.3f));   
        }

        Destroy(gameObject, 0.65f);
    }

    public IEnumerator openPopupTicketRequest(float delay = 0.0f)
    {
        SoundManager.instance.playCommonSound(4); // B_016_10
        yield return new WaitForSeconds(delay);

        GameObject PopUpObject = (GameObject)Instantiate(PlanetGUIControl.instance.Popup_TicketRequest);
        PopUpObject.transform.parent = GameObject.Find("UI Root").transform;
        // The scale starts at zero and grows to one over 0.3 s.
        PopUpObject.transform.localScale = new Vector3(0, 0, 0);
        PopUpObject.transform.localPosition = new Vector3(0, 0, 0);
        HOTween.To(PopUpObject.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1, 1, 1), false).Ease(EaseType.EaseOutBack));   
    }
}
