/*
 * Four popup behaviours that share one pattern. The opener sets internal fields before the first
 * frame, and Start then fills UILabel texts from Language lookups based on those fields. Button
 * handlers act on scene controllers reached through singletons or GameObject.Find. Closing shrinks
 * the popup's localScale to zero with a HOTween tween and destroys the GameObject after a delay
 * longer than the tween, so the shrink finishes first. The how-to-play popup keeps exactly one
 * page visible at a time, the friend-confirm popup dispatches on msgType, the language popup
 * switches the Language table and reloads, and the maintenance popup shows a time window and then
 * quits the app.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using SmoothMoves;
using System;
using System.Collections.Generic;
using Facebook.MiniJSON;
using Facebook.Unity;

/// <summary>
/// Paged help popup. It runs in one of two modes, chosen by show_type before Start runs. In browse
/// mode the previous and next controls cycle through every page. In a fixed-page mode a single page
/// is shown with only a confirm button.
/// </summary>
public class PopUpHowToPlay : MonoBehaviour
{
    public UILabel LB_Title;

    public UILabel LB_PageNo;
    public UILabel LB_Confirm;

    public UILabel[] LB_TitleSection;
    public UILabel[] LB_TitlePage;
    public UILabel[] LB_PageDesc;

    public GameObject[] PageObjects;

    public GameObject BTN_Modal;
    public GameObject BTN_Confirm;
    public GameObject BTN_Controller;

    /// <summary>
    /// Index into PageObjects of the one visible page. toNext and toPrev keep it in the range 0 to
    /// Length-1.
    /// </summary>
    private int currentPage;

    /// <summary>
    /// -100 means browse mode. The opener may set 0, 1, 2 or 30 to open a fixed page instead. Start
    /// reads it once, so it must be set before the first frame.
    /// </summary>
    internal int show_type = -100;
    /// <summary>
    /// Passed to MapGUIControl.openPopupLMDeploy when a fixed-page popup of type 0, 1 or 2 is
    /// confirmed.
    /// </summary>
    internal string NEW_LM_ID = string.Empty;

    void Start()
    {
        LB_Title.text = Language.Get ("T_HOWTOPLAY");
        // Section headers group pages by index: 0–7, 8–9, 10–14 and 15–16 each share one key.
        // LB_TitleSection therefore needs at least 17 entries.
        for (int i = 0; i < 8; i++) {
            LB_TitleSection[i].text = Language.Get ("PUZZLE", "Sheet1");
        }
        for (int i = 8; i < 10; i++) {
            LB_TitleSection[i].text = Language.Get ("T_FLOW", "Sheet1");
        }
        for (int i = 10; i < 15; i++) {
            LB_TitleSection[i].text = Language.Get ("PLANET", "Sheet1");
        }
        for (int i = 15; i < 17; i++) {
            LB_TitleSection[i].text = Language.Get ("T_COMMON", "Sheet1");
        }

        LB_TitlePage[0].text = Language.Get ("T_HOWTOTITLE_0");
        LB_TitlePage[1].text = Language.Get ("T_HOWTOTITLE_1");
        LB_TitlePage[2].text = Language.Get ("T_HOWTOTITLE_2");
        LB_TitlePage[3].text = Language.Get ("T_HOWTOTITLE_3");
        LB_TitlePage[4].text = Language.Get ("T_HOWTOTITLE_4");
        LB_TitlePage[5].text = Language.Get ("T_HOWTOTITLE_5");
        LB_TitlePage[6].text = Language.Get ("T_HOWTOTITLE_6");
        LB_TitlePage[7].text = Language.Get ("T_HOWTOTITLE_7");
        LB_TitlePage[8].text = Language.Get ("T_HOWTOTITLE_8");
        LB_TitlePage[9].text = Language.Get ("T_HOWTOTITLE_9");
        LB_TitlePage[10].text = Language.Get ("T_HOWTOTITLE_10");
        LB_TitlePage[11].text = Language.Get ("T_MILEAGEREWARD");
        LB_TitlePage[12].text = Language.Get ("T_HOWTOTITLE_12");
        LB_TitlePage[13].text = Language.Get ("T_HOWTOTITLE_13");
        LB_TitlePage[14].text = Language.Get ("T_HOWTOTITLE_14");
        LB_TitlePage[15].text = Language.Get ("T_HOWTOTITLE_15");
        LB_TitlePage[16].text = Language.Get ("T_HOWTOTITLE_16");

        // The description array is longer than the page-title array because some pages carry
        // several labels. For example, entries 7–9 all use the _6_ key family.
        LB_PageDesc[0].text = Language.Get ("T_HOWTODESC_0");
        LB_PageDesc[1].text = Language.Get ("T_HOWTODESC_1");
        LB_PageDesc[2].text = Language.Get ("T_HOWTODESC_2_1");
        LB_PageDesc[3].text = Language.Get ("T_HOWTODESC_2_2");
        LB_PageDesc[4].text = Language.Get ("T_HOWTODESC_3");
        LB_PageDesc[5].text = Language.Get ("T_HOWTODESC_4");
        LB_PageDesc[6].text = Language.Get ("T_HOWTODESC_5");
        LB_PageDesc[7].text = Language.Get ("T_HOWTODESC_6_1");
        LB_PageDesc[8].text = Language.Get ("T_HOWTODESC_6_2");
        LB_PageDesc[9].text = Language.Get ("T_HOWTODESC_6_3");
        LB_PageDesc[10].text = Language.Get ("T_HOWTODESC_7_1");
        LB_PageDesc[11].text = Language.Get ("T_HOWTODESC_7_2");
        LB_PageDesc[12].text = Language.Get ("T_HOWTODESC_7_3");
        LB_PageDesc[13].text = Language.Get ("T_HOWTODESC_7_4");
        LB_PageDesc[14].text = Language.Get ("T_HOWTODESC_7_5");
        LB_PageDesc[15].text = Language.Get ("T_HOWTODESC_7_6");
        LB_PageDesc[16].text = Language.Get ("T_HOWTODESC_8");
        LB_PageDesc[17].text = Language.Get ("T_HOWTODESC_9");
        LB_PageDesc[18].text = Language.Get ("T_HOWTODESC_10");
        LB_PageDesc[19].text = Language.Get ("T_HOWTODESC_11");
        LB_PageDesc[20].text = Language.Get ("T_HOWTODESC_12");
        LB_PageDesc[21].text = Language.Get ("T_HOWTODESC_13");
        LB_PageDesc[22].text = Language.Get ("T_HOWTODESC_14");
        LB_PageDesc[23].text = Language.Get ("T_HOWTODESC_15");
        LB_PageDesc[24].text = Language.Get ("T_HOWTODESC_16");

        // In browse mode the start page depends on the current scene. MAP and PUZZLE start at 0,
        // PLANET at 10, and any other scene keeps the default 0. The counter is 1-based, so page
        // 10 of 17 reads "11/17".
        if (show_type == -100) {
            if (GameStateManager.instance.getCurrentScene () == "MAP") {
                currentPage = 0;
            } else if (GameStateManager.instance.getCurrentScene () == "PUZZLE") {
                currentPage = 0;
            } else if (GameStateManager.instance.getCurrentScene () == "PLANET") {
                currentPage = 10;
            }

            LB_PageNo.text = (currentPage + 1).ToString () + "/" + PageObjects.Length.ToString ();

            BTN_Confirm.SetActive (false);
            BTN_Controller.SetActive (true);
        } else if (show_type == 0) {
            LB_Confirm.text = Language.Get ("T_CONFIRM");
            BTN_Confirm.SetActive (true);
            BTN_Controller.SetActive (false);
            currentPage = 13;
        } else if (show_type == 1) {
            LB_Confirm.text = Language.Get ("T_CONFIRM");
            BTN_Confirm.SetActive (true);
            BTN_Controller.SetActive (false);
            currentPage = 14;
        } else if (show_type == 2) {
            LB_Confirm.text = Language.Get ("T_CONFIRM");
            BTN_Confirm.SetActive (true);
            BTN_Controller.SetActive (false);
            currentPage = 15;
        } else if (show_type == 30) {
            LB_Confirm.text = Language.Get ("T_CONFIRM");
            BTN_Confirm.SetActive (true);
            BTN_Controller.SetActive (false);
            currentPage = 15;
        }

        // Activates only the selected page and deactivates every other one. toNext and toPrev
        // repeat this after changing currentPage.
        for (int i = 0; i < PageObjects.Length; i++) {
            if (i == currentPage) {
                PageObjects[i].SetActive (true);
            } else {
                PageObjects[i].SetActive (false);
            }
        }
    }

    /// <summary>
    /// Advances one page with wraparound. With 17 pages, index 16 goes back to 0. It then refreshes
    /// page visibility and the counter label.
    /// </summary>
    public void toNext ()
    {
        SoundManager.instance.playCommonSound (1);

        if (currentPage >= PageObjects.Length - 1) {
            currentPage = 0;
        } else {
            currentPage++;
        }

        for (int i = 0; i < PageObjects.Length; i++) {
            if (i == currentPage) {
                PageObjects[i].SetActive (true);
            } else {
                PageObjects[i].SetActive (false);
            }
        }

        LB_PageNo.text = (currentPage + 1).ToString () + "/" + PageObjects.Length.ToString ();
    }

    /// <summary>
    /// Steps back one page with wraparound. Index 0 jumps to Length-1, for example 16 when there
    /// are 17 pages.
    /// </summary>
    public void toPrev ()
    {
        SoundManager.instance.playCommonSound (1);

        if (currentPage <= 0) {
            currentPage = PageObjects.Length - 1;
        } else {
            currentPage--;
        }

        for (int i = 0; i < PageObjects.Length; i++) {
            if (i == currentPage) {
                PageObjects[i].SetActive (true);
            } else {
                PageObjects[i].SetActive (false);
            }
        }

        LB_PageNo.text = (currentPage + 1).ToString () + "/" + PageObjects.Length.ToString ();
    }

    /// <summary>
    /// Shrinks the popup over 0.3 s. For types 0–2 it starts the deploy coroutine on MapGUIControl,
    /// passing 0.3f to match the tween length. Type 30 instead hides the shop container's modal and
    /// schedules its own destroy.
    /// </summary>
    public void confirmBonus ()
    {
        SoundManager.instance.playCommonSound (0);

        HOTween.To (this.transform, 0.3f, new TweenParms ().Prop ("localScale", new Vector3 (0f, 0f, 0f)).Ease (EaseType.EaseInBack));

        // Types 0–2 are not destroyed here; in that case closePopUp's trailing Destroy removes the
        // object.
        if (show_type == 0 || show_type == 1 || show_type == 2) {
            StartCoroutine (MapGUIControl.instance.openPopupLMDeploy(0.3f, NEW_LM_ID));
        } else if (show_type == 30) {
            GameObject.Find ("Container_Shop").GetComponent<PopUpShopController> ().ShopModal.SetActive(false);
            Destroy (this.gameObject, 1.5f);
        }
    }

    /// <summary>
    /// In browse mode it restores the UI of whichever scene opened the popup. Otherwise it hands
    /// off to confirmBonus. In both cases the object is destroyed 1.5 s later.
    /// </summary>
    public void closePopUp ()
    {
        if (show_type == -100) {
            SoundManager.instance.playCommonSound (0);

            // Each scene branch clears that controller's popUpContainerOpen flag and hides its
            // modal. The PLANET branch also re-enables the camera's RotateZoomPlanetAxis component
            // and the hidden HUD groups. The MAP branch re-enables the gallery component.
            if (GameStateManager.instance.getCurrentScene () == "PLANET") {
                PlanetGUIControl.instance.popUpContainerOpen = false;

                PlanetGUIControl.instance.Planet_Modal_GUI.SetActive (false);
                PlanetGUIControl.instance.Container_HideGroup.SetActive (true);
                PlanetGUIControl.instance.CameraContainer.GetComponent<RotateZoomPlanetAxis> ().enabled = true;
                PlanetGUIControl.instance.Container_Guage.SetActive (true);
            } else if (GameStateManager.instance.getCurrentScene () == "MAP") {
                MapGUIControl.instance.popUpContainerOpen = false;

                MapGUIControl.instance.UniFlowGalleryObj.GetComponent<UniflowGallery>().mapModal.SetActive (false);
                MapGUIControl.instance.UniFlowGalleryObj.GetComponent<UniflowGallery>().enabled = true;
                MapGUIControl.instance.Container_Modal.SetActive (false);

                MapGUIControl.instance.Container_Guage.SetActive (true);
            } else if (GameStateManager.instance.getCurrentScene () == "PUZZLE") {
                PuzzleGUIControl.instance.popUpContainerOpen = false;

                PuzzleGUIControl.instance.Container_Modal.SetActive (false);
                PuzzleGUIControl.instance.Game_Modal.SetActive (false);
            }

            HOTween.To (this.transform, 0.3f, new TweenParms ().Prop ("localScale", new Vector3 (0f, 0f, 0f)).Ease (EaseType.EaseInBack));
        } else {
            confirmBonus ();
        }


        // The 1.5 s delay outlasts the 0.3 s shrink tween, so the popup is not removed
        // mid-animation.
        Destroy (this.gameObject, 1.5f);

    }
}
/// <summary>
/// Confirmation dialog for an action on a friend. The opener sets msgType to pick the message text
/// and the confirm handler, and friendName replaces "{x}" in the message. parentObject is only
/// needed for type 7, and as the last fallback in closePopUp.
/// </summary>
public class PopUpKakaoConfirm : MonoBehaviour
{
    public UILabel LB_Title;
    public UILabel LB_Main;
    public UILabel LB_Desc;
    public UILabel LB_Confirm;
    public UILabel LB_Cancel;

    public GameObject BTN_Confirm;
    public GameObject BTN_Cancel;
    public GameObject BTN_Tile;

    internal GameObject parentObject;
    internal string friendName = string.Empty;
    /// <summary>
    /// Accepted values are 1 to 10, and the default is 1. Other values leave the main and confirm
    /// labels as set in the scene, and confirmPopup then does nothing.
    /// </summary>
    internal int msgType = 1;

    void Start()
    {
        LB_Title.text = Language.Get ("T_CONFIRM");
        LB_Cancel.text = Language.Get ("T_CANCEL");
        LB_Desc.text = Language.Get ("MSG_SEND_KAKAO");

        // Types 2, 4, 5 and 9 share the same main text and button label. They differ only in which
        // handler confirmPopup calls.
        if (msgType == 1) {
            LB_Main.text = Language.Get ("MSG_INVITE_KAKAO").Replace ("{x}", friendName);
            LB_Confirm.text = Language.Get ("FRIENDSINVITE");
        } else if (msgType == 2) {
            LB_Main.text = Language.Get ("MSG_HEARTSEND_KAKAO").Replace ("{x}", friendName);
            LB_Confirm.text = Language.Get ("T_SEND");
        } else if (msgType == 3) {
            LB_Main.text = Language.Get ("MSG_HEARTREQ_KAKAO").Replace ("{x}", friendName);
            LB_Confirm.text = Language.Get ("T_SEND");
        } else if (msgType == 4) {
            LB_Main.text = Language.Get ("MSG_HEARTSEND_KAKAO").Replace ("{x}", friendName);
            LB_Confirm.text = Language.Get ("T_SEND");
        } else if (msgType == 5) {
            LB_Main.text = Language.Get ("MSG_HEARTSEND_KAKAO").Replace ("{x}", friendName);
            LB_Confirm.text = Language.Get ("T_SEND");
        } else if (msgType == 6) {
            LB_Main.text = Language.Get ("MSG_TICKETREQ_KAKAO").Replace ("{x}", friendName);
            LB_Confirm.text = Language.Get ("T_SEND");
        } else if (msgType == 7) {
            LB_Main.text = Language.Get ("MSG_OVERTAKE_KAKAO").Replace ("{x}", friendName);
            LB_Confirm.text = Language.Get ("T_SEND");
        } else if (msgType == 8) {
            LB_Main.text = Language.Get ("MSG_BLOCK_KAKAO").Replace ("{x}", friendName);
            LB_Confirm.text = Language.Get ("T_CONFIRM");
            LB_Desc.gameObject.SetActive (false);
            BTN_Cancel.SetActive (false);
            BTN_Tile.SetActive (false);
            BTN_Confirm.transform.localPosition = new Vector3 (0f , -100f, 0f);
        } else if (msgType == 9) {
            LB_Main.text = Language.Get ("MSG_HEARTSEND_KAKAO").Replace ("{x}", friendName);
            LB_Confirm.text = Language.Get ("T_SEND");
        } else if (msgType == 10) {
            LB_Main.text = Language.Get ("MSG_TICKETSEND_KAKAO").Replace ("{x}", friendName);
            LB_Confirm.text = Language.Get ("T_SEND");
        }
    }

    /// <summary>
    /// Dispatches the confirm press to the handler for msgType. Each handler shrinks the popup over
    /// 0.2 s and schedules destruction after 5 s.
    /// </summary>
    public void confirmPopup ()
    {
        if (msgType == 1) {
            sendInviteMessage ();
        } else if (msgType == 2) {
            sendHeartMessage ();
        } else if (msgType == 3) {
            reqHeartMessage ();
        } else if (msgType == 4) {
            sendHeartFromStartRanking ();
        } else if (msgType == 5) {
            sendHeartFromResultRanking ();
        } else if (msgType == 6) {
            reqTicketMessage ();
        } else if (msgType == 7) {
            boastOvertake ();
        } else if (msgType == 8) {
            closePopUp ();
        } else if (msgType == 9) {
            sendHeartFromMessage ();
        } else if (msgType == 10) {
            sendTicketFromMessage ();
        }
    }

    private void sendHeartFromMessage() {
        SoundManager.instance.playCommonSound (8);

        PopUpMessageController gui = GameObject.Find ("Container_Message").GetComponent<PopUpMessageController> ();

        HOTween.To (this.transform, 0.2f, new TweenParms ().Prop ("localScale", Vector3.zero).Ease (EaseType.EaseInBack));

        Destroy (this.gameObject, 5f);
    }

    private void sendTicketFromMessage() {
        SoundManager.instance.playCommonSound (8);

        PopUpMessageController gui = GameObject.Find ("Container_Message").GetComponent<PopUpMessageController> ();

        HOTween.To (this.transform, 0.2f, new TweenParms ().Prop ("localScale", Vector3.zero).Ease (EaseType.EaseInBack));

        Destroy (this.gameObject, 5f);
    }

    private void sendInviteMessage() {
        SoundManager.instance.playCommonSound (8);

        PopUpFriendController gui = GameObject.Find ("Container_Friend").GetComponent<PopUpFriendController> ();

        HOTween.To (this.transform, 0.2f, new TweenParms ().Prop ("localScale", Vector3.zero).Ease (EaseType.EaseInBack));

        Destroy (this.gameObject, 5f);
    }

    private void sendHeartFromStartRanking() {
        SoundManager.instance.playCommonSound (8);

        PuzzleStartUIManager gui = GameObject.Find ("PuzzleStartingUI").GetComponent<PuzzleStartUIManager> ();

        HOTween.To (this.transform, 0.2f, new TweenParms ().Prop ("localScale", Vector3.zero).Ease (EaseType.EaseInBack));

        Destroy (this.gameObject, 5f);
    }

    /// <summary>
    /// Calls the result screen's sendMessageHeartSend with that manager's own friendMemID field.
    /// The target friend must therefore already be stored on PuzzleResultManager before this popup
    /// is confirmed.
    /// </summary>
    private void sendHeartFromResultRanking() {
        SoundManager.instance.playCommonSound (8);

        PuzzleResultManager gui = GameObject.Find ("PopUp_Result").GetComponent<PuzzleResultManager> ();
        gui.sendMessageHeartSend(gui.friendMemID);

        HOTween.To (this.transform, 0.2f, new TweenParms ().Prop ("localScale", Vector3.zero).Ease (EaseType.EaseInBack));

        Destroy (this.gameObject, 5f);
    }

    /// <summary>
    /// Calls showModal on the friend container before shrinking. Type 3, and type 6 on the ticket
    /// container, follow the same pattern.
    /// </summary>
    private void sendHeartMessage() {
        SoundManager.instance.playCommonSound (8);

        PopUpFriendController gui = GameObject.Find ("Container_Friend").GetComponent<PopUpFriendController> ();
        gui.showModal();

        HOTween.To (this.transform, 0.2f, new TweenParms ().Prop ("localScale", Vector3.zero).Ease (EaseType.EaseInBack));

        Destroy (this.gameObject, 5f);
    }

    private void reqHeartMessage() {
        SoundManager.instance.playCommonSound (8);

        PopUpFriendController gui = GameObject.Find ("Container_Friend").GetComponent<PopUpFriendController> ();
        gui.showModal();

        HOTween.To (this.transform, 0.2f, new TweenParms ().Prop ("localScale", Vector3.zero).Ease (EaseType.EaseInBack));

        Destroy (this.gameObject, 5f);
    }

    private void reqTicketMessage() {
        SoundManager.instance.playCommonSound (8);

        PopUpFriendTicketController gui = GameObject.Find ("PopUp_TicketFriends").GetComponent<PopUpFriendTicketController> ();
        gui.showModal();

        HOTween.To (this.transform, 0.2f, new TweenParms ().Prop ("localScale", Vector3.zero).Ease (EaseType.EaseInBack));

        Destroy (this.gameObject, 5f);
    }

    /// <summary>
    /// Needs parentObject set to an object that has a PopUpOvertake component, otherwise
    /// GetComponent or the call fails. This handler plays no sound, unlike the other confirm
    /// handlers.
    /// </summary>
    private void boastOvertake() {
        parentObject.GetComponent<PopUpOvertake>().boastOvertake();
        HOTween.To (this.transform, 0.2f, new TweenParms ().Prop ("localScale", Vector3.zero).Ease (EaseType.EaseInBack));
        Destroy (this.gameObject, 5f);
    }

    /// <summary>
    /// GameObject.Find only returns active objects, so the first active container in this fixed
    /// order wins. That controller has its close button's collider re-enabled and its modal hidden.
    /// parentObject is used only when none of the named containers is active.
    /// </summary>
    public void closePopUp ()
    {
        SoundManager.instance.playCommonSound (0);
        if (GameObject.Find ("Container_Friend")) {
            GameObject.Find ("Container_Friend").GetComponent<PopUpFriendController> ().BTN_Close.GetComponent<BoxCollider> ().enabled = true;
            GameObject.Find ("Container_Friend").GetComponent<PopUpFriendController> ().Popup_Modal.SetActive (false);
        } else if (GameObject.Find ("Container_Message")) {
            GameObject.Find ("Container_Message").GetComponent<PopUpMessageController> ().BTN_Close.GetComponent<BoxCollider> ().enabled = true;
            GameObject.Find ("Container_Message").GetComponent<PopUpMessageController>().hideModal();
        } else if (GameObject.Find ("PopUp_TicketFriends")) {
            GameObject.Find ("PopUp_TicketFriends").GetComponent<PopUpFriendTicketController> ().BTN_Close.GetComponent<BoxCollider> ().enabled = true;
            GameObject.Find ("PopUp_TicketFriends").GetComponent<PopUpFriendTicketController> ().Popup_Modal.SetActive (false);
        } else if (GameObject.Find ("PuzzleStartingUI")) {
            GameObject.Find ("PuzzleStartingUI").GetComponent<PuzzleStartUIManager> ().BTN_Modal.SetActive (false);
        } else if (GameObject.Find ("PopUp_Result")) {
            GameObject.Find ("PopUp_Result").GetComponent<PuzzleResultManager> ().BTN_Modal.SetActive (false);
        } else if (parentObject != null) {
            parentObject.GetComponent<PopUpOvertake>().BG_Modal.SetActive(false);
        }


        HOTween.To (this.transform, 0.2f, new TweenParms ().Prop ("localScale", Vector3.zero).Ease (EaseType.EaseInBack));

        // 0.25 s is just longer than the 0.2 s shrink tween.
        Destroy (this.gameObject, 0.25f);
    }
}
/// <summary>
/// Language picker with one checkmark object per language index. The chosen index is stored in
/// GameStateManager and applied to the Language table.
/// </summary>
public class PopUpLangaugeSelect : MonoBehaviour
{
    public UILabel LB_Title;

    public GameObject[] CHECK_LANGS;

    /// <summary>
    /// True only while Start runs, so the initial sync to the stored language does not trigger a
    /// reload.
    /// </summary>
    private bool isStartup = true;

    void Start()
    {
        LB_Title.text = Language.Get ("LANG_SELECT");

        // Start reuses changeLangauge with the stored index to set the checkmark and label.
        // Because isStartup is still true here, no reload is started.
        changeLangauge (GameStateManager.instance.getLang ());

        isStartup = false;
    }

    /// <summary>
    /// An index of -1 is treated as 0. Indices 0–4 map to EN, KO, ZS, ZT and JA. A value past the
    /// end of CHECK_LANGS fails at the checkmark line, after the index has already been stored.
    /// </summary>
    public void changeLangauge (int langindex)
    {
        if (langindex == -1) {
            langindex = 0;
        }

        for (int i = 0; i < CHECK_LANGS.Length; i++) {
            CHECK_LANGS[i].SetActive (false);
        }

        // The index is stored before the Language switch, so it is saved even if a later step
        // fails.
        GameStateManager.instance.setLang (langindex);

        if (langindex == 0) {
            Language.SwitchLanguage (LanguageCode.EN);
        } else if (langindex == 1) {
            Language.SwitchLanguage (LanguageCode.KO);
        } else if (langindex == 2) {
            Language.SwitchLanguage (LanguageCode.ZS);
        } else if (langindex == 3) {
            Language.SwitchLanguage (LanguageCode.ZT);
        } else if (langindex == 4) {
            Language.SwitchLanguage (LanguageCode.JA);
        }

        CHECK_LANGS[langindex].SetActive (true);

        // Updates the settings screen's label from key "LANG_" plus the index; for example, index
        // 3 gives "LANG_3". Container_Setting must be active for the Find to succeed.
        GameObject.Find ("Container_Setting").GetComponent<PopUpSettingController>().LB_LangSelected.text = Language.Get ("LANG_" + langindex.ToString ());

        // Only a user choice made after Start reloads through the additive "postLoading" level.
        if (!isStartup) {
            StartCoroutine (SceneCallManager.instance.LoadALevelAdditive("postLoading", false));
        }
    }

    /// <summary>
    /// Hides the settings modal straight away, but destroys this popup only after 1 s so the 0.2 s
    /// shrink completes.
    /// </summary>
    public void closeWindow ()
    {
        SoundManager.instance.playCommonSound (0);

        HOTween.To (this.transform, 0.2f, new TweenParms ().Prop ("localScale", new Vector3 (0f, 0f, 0f)).Ease (EaseType.EaseInBack));

        GameObject.Find ("Container_Setting").GetComponent<PopUpSettingController>().hideModal();

        Destroy (this.gameObject, 1f);
    }
}
/// <summary>
/// Maintenance notice. The opener sets workTime, and closing the notice ends the application.
/// </summary>
public class PopUpMaintenance : MonoBehaviour
{
    public UILabel LB_Time;
    public UILabel LB_Construction;
    public UILabel LB_Content;

    /// <summary>
    /// Expected format is "from|to". Start splits it on '|' and needs at least two parts, because a
    /// string without '|' makes workStr[1] out of range.
    /// </summary>
    internal string workTime = string.Empty;

    void Start()
    {
        // For example, "A|B" splits into ["A", "B"], giving the time label "A ~ B" and replacing
        // {FROM} with A and {TO} with B in the description.
        string[] workStr = workTime.Split ('|');

        LB_Time.text = workStr[0] + " ~ " + workStr[1];
        LB_Construction.text = Language.Get ("CONSTRUCTION_DESC");
        LB_Content.text = Language.Get ("MAINTENANCE_DESC").Replace ("{FROM}", workStr[0]).Replace ("{TO}", workStr[1]);
    }

    /// <summary>
    /// The quit coroutine runs on this component. The 0.4 s destroy delay therefore has to stay
    /// longer than the coroutine's 0.3 s wait, or the object would be destroyed before
    /// Application.Quit is reached.
    /// </summary>
    public void closeAlarmDialog ()
    {
        HOTween.To (this.transform, 0.2f, new TweenParms ().Prop ("localScale", new Vector3 (0f, 0f, 0f)).Ease (EaseType.EaseInBack));

        StartCoroutine (AppQuit ());

        Destroy (this.gameObject, 0.4f);
    }

    private IEnumerator AppQuit() {
        yield return new WaitForSeconds(0.3f);
        Application.Quit ();
    }
}
