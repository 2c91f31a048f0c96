/*
 * Drives the settings window. Start shows each stored option through the same setter methods the
 * toggle buttons call. While the fromOpen flag is set, those setters skip click sounds and server
 * updates. Other buttons open child windows over a modal blocker, or slide this window up to y
 * 1100 and destroy it after restoring the PLANET or MAP scene GUI. Facebook login runs through
 * FBLogInout: AuthProcessing animates the button label until FB.IsLoggedIn turns true or
 * onFBNeedLogin clears isFBLoginProcess.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;


public class PopUpSettingController : MonoBehaviour {
	
	public GameObject BTN_Modal;
	public GameObject Popup_SettingConfirm;
	/// <summary>
	/// Each check array pairs index 0, shown when the option is on, with index 1, shown when it is
	/// off.
	/// </summary>
	public GameObject[] UI_CheckMusic;
	public GameObject[] UI_CheckSound;
	public GameObject[] UI_CheckAlarm;
	public GameObject[] UI_CheckKakaoAlarm;
	public GameObject UIProcessing;
	
	public UILabel LB_Setting;
	public UILabel LB_Setting2;	
	public UILabel LB_KakaoUserNo;
	public UILabel LB_Version;
	public UILabel LB_Logout;
	public UILabel LB_Cafe;
	public UILabel LB_CS;
	public UILabel LB_Coupon;
	public UILabel LB_Tutorial;
	public UILabel LB_Unregister;
	
	public UILabel LB_Music;
	public UILabel LB_Sound;
	public UILabel LB_PushNoti;
	public UILabel LB_KakaoNoti;
	public UILabel LB_Langauge;
	public UILabel LB_LangChange;
	
	public UILabel LB_LangSelected;

	public GameObject BTN_Logout;
	public GameObject BTN_Unregister;
	public GameObject BTN_Coupon;
	public GameObject BTN_Cafe;
	
	public GameObject ShopWindowPrefab;
	public GameObject HelpWindowPrefab;
	public GameObject LangWindowPrefab;

	
	/// <summary>
	/// This stays true while Start applies the stored settings, so the setters neither play a click
	/// nor send the push option to the server. Start clears it afterwards, so later toggles from
	/// the UI do both.
	/// </summary>
	private bool fromOpen = true;
	
	/// <summary>
	/// This keeps the AuthProcessing loop alive; clearing it ends the loop on its next check.
	/// </summary>
	internal bool isFBLoginProcess;
	
	void Start () {
		setLangauge();
		
		BTN_Modal.SetActive(false);
		
		setMusicOption(GameStateManager.instance.getSettingMusic());
		setSoundOption(GameStateManager.instance.getSettingSound());
		setPushAlarmOption(GameStateManager.instance.getSettingAlarm());
		// The stored blocked value is passed as the option value. setKakaoAlarmOption treats only
		// 1 as not blocked.
		setKakaoAlarmOption(GameStateManager.instance.getKakaoMessageBlocked());
		
		fromOpen = false;
		
		// An account id of "-" or empty hides logout and unregister, since there is no account to
		// act on.
		if(GameStateManager.instance.getKakaoUserID() == "-" || GameStateManager.instance.getKakaoUserID() == string.Empty){
			BTN_Logout.SetActive(false);
			BTN_Unregister.SetActive(false);
		}
		
		//change FB button text
		if(FB.IsLoggedIn){
			LB_Logout.text = "Logout";
		}else{
			LB_Logout.text = "Login";
		}
		
		// The cafe button appears only when the language number is 1.
		if(GameStateManager.instance.getLang() == 1){
			BTN_Cafe.SetActive(true);
		}else{
			BTN_Cafe.SetActive(false);
		}
	}


	private void setLangauge(){
		LB_Setting.text = Language.Get("T_SETTING","Sheet1");
		LB_Setting2.text = Language.Get("T_SETTING","Sheet1");
		
		LB_Music.text = Language.Get("T_MUSIC","Sheet1");
		LB_Sound.text = Language.Get("T_SOUND","Sheet1");
		LB_PushNoti.text = Language.Get("T_NOTI","Sheet1");
		LB_Langauge.text = Language.Get("T_LANGAUGE","Sheet1");
		LB_LangChange.text = Language.Get("T_LANGCHANGE","Sheet1");
		LB_KakaoNoti.text = Language.Get("T_KAKAONOTI","Sheet1");
		
		LB_Tutorial.text = Language.Get("T_HELP","Sheet1");
		LB_Cafe.text = Language.Get("T_CAFE","Sheet1");
		LB_CS.text = Language.Get("T_CS","Sheet1");
		LB_Coupon.text = Language.Get("T_COUPON","Sheet1");
		LB_Unregister.text = Language.Get("T_UNREGI","Sheet1");
		
		
		// The member id is decrypted before display.
		LB_KakaoUserNo.text = "User No. : " + SecurityUtility.DecryptData(GameStateManager.instance.getJoyMemberID());
		LB_Version.text = "Version : " + AppConfig.AppVersion;

		int langN = GameStateManager.instance.getLang();

		// The label key is built from the language number, e.g. language 2 reads "LANG_2".
		LB_LangSelected.text = Language.Get("LANG_" + langN.ToString(),"Sheet1");


	}
	
	/// <summary>
	/// Any value other than 1 counts as off. setVolume runs after the new value is stored so the
	/// music volume follows it.
	/// </summary>
	public void setMusicOption(int optionVal = 1){
		
		if(optionVal == 1){
			GameStateManager.instance.setSettingMusic(1);
			UI_CheckMusic[0].SetActive(true);
			UI_CheckMusic[1].SetActive(false);
		}else{
			GameStateManager.instance.setSettingMusic(0);
			UI_CheckMusic[0].SetActive(false);
			UI_CheckMusic[1].SetActive(true);
		}
		
		if(!fromOpen) SoundManager.instance.playCommonSound(1);
		
		LevelMusicManager.instance.setVolume();
		
	}
	
	/// <summary>
	/// Unlike the music setter, the click here plays before the new value is stored.
	/// </summary>
	public void setSoundOption(int optionVal = 1){
		
		if(!fromOpen) SoundManager.instance.playCommonSound2(1);
		
		if(optionVal == 1){
			GameStateManager.instance.setSettingSound(1);
			UI_CheckSound[0].SetActive(true);
			UI_CheckSound[1].SetActive(false);
		}else{
			GameStateManager.instance.setSettingSound(0);
			UI_CheckSound[0].SetActive(false);
			UI_CheckSound[1].SetActive(true);
		}
	}
	
	public void setPushAlarmOption(int optionVal = 1){
		
		if(optionVal == 1){
			GameStateManager.instance.setSettingAlarm(1);
			UI_CheckAlarm[0].SetActive(true);
			UI_CheckAlarm[1].SetActive(false);
		}else{
			GameStateManager.instance.setSettingAlarm(0);
			UI_CheckAlarm[0].SetActive(false);
			UI_CheckAlarm[1].SetActive(true);
		}
		
		if(!fromOpen){
			SoundManager.instance.playCommonSound(1);
			
			// The push choice is sent to the server only for user changes, never during Start.
			StartCoroutine(ServerDataManager.instance.updateAccountPushYN(optionVal));
		} 
	}
	
	/// <summary>
	/// The meaning is inverted when stored: option 1 stores "not blocked", and any other value
	/// stores "blocked".
	/// </summary>
	public void setKakaoAlarmOption(int optionVal = 1){
		
		if(optionVal == 1){
			GameStateManager.instance.setKakaoMessageBlocked(false);
			UI_CheckKakaoAlarm[0].SetActive(true);
			UI_CheckKakaoAlarm[1].SetActive(false);
		}else{
			GameStateManager.instance.setKakaoMessageBlocked(true);
			UI_CheckKakaoAlarm[0].SetActive(false);
			UI_CheckKakaoAlarm[1].SetActive(true);
		}
		
		if(!fromOpen){
			SoundManager.instance.playCommonSound(1);
		}
	}
	
	/// <summary>
	/// With openMenu 1 and no Facebook session, this starts the login instead of a confirm popup.
	/// Any other case opens the confirm popup with openMenu as its SETTING_MENU.
	/// </summary>
	public void ShowConfirmPopUp(int openMenu = 0){

		BTN_Modal.SetActive(true);
		
		if(openMenu == 1 && !FB.IsLoggedIn){
			//FB Login
			FBLogInout();
		}else{
			
			GameObject SC_ConfirmPopup = Instantiate (Popup_SettingConfirm) as GameObject;
			SC_ConfirmPopup.name = "Popup_SettingConfrim";
			SC_ConfirmPopup.GetComponent<PopUpAlarmSetting>().SETTING_MENU = openMenu;
			
			SC_ConfirmPopup.transform.parent= GameObject.Find("UI Root").transform;
			
			SC_ConfirmPopup.transform.localScale = Vector3.zero;
			SC_ConfirmPopup.transform.localPosition = Vector3.zero;
			
			Holoville.HOTween.HOTween.To(SC_ConfirmPopup.transform,0.2f,new Holoville.HOTween.TweenParms().Prop("localScale", new Vector3(1f,1f,1f),false).Ease (Holoville.HOTween.EaseType.EaseOutBack).Delay(0.05f));
		}
		SoundManager.instance.playCommonSound(1);
	}


	
	/// <summary>
	/// Slides the window up over 0.4s. The scene GUI is restored through a 0.3s coroutine, and the
	/// window is destroyed at 0.9s, after both finish.
	/// </summary>
	public void closeSettingWindow(){
		Holoville.HOTween.HOTween.To(transform,0.4f,new Holoville.HOTween.TweenParms().Prop("localPosition", new Vector3(0f,1100f,0f),false).Ease (Holoville.HOTween.EaseType.EaseInBack));
		
		if(GameStateManager.instance.getCurrentScene() == "PLANET"){
			PlanetGUIControl.instance.puzzleShortCut = false;
			PlanetGUIControl.instance.popUpContainerOpen = false;
			PlanetGUIControl.instance.Container_Guage.SetActive(true);
			
			StartCoroutine(showPlanetGUI());
		}else if(GameStateManager.instance.getCurrentScene() == "MAP"){
			MapGUIControl.instance.popUpContainerOpen = false;
			MapGUIControl.instance.Container_Guage.SetActive(true);
			
			StartCoroutine(showMapGUI());
		}
		
		SoundManager.instance.playCommonSound(0);
		Destroy(gameObject,0.9f);
	}
	
	/// <summary>
	/// After 0.3s this hides the planet modals and spinner, shows the HUD buttons again and
	/// re-enables camera rotation, which lets the player flick the planet.
	/// </summary>
	IEnumerator showPlanetGUI(){
		yield return new WaitForSeconds(0.3f);
		
		PlanetGUIControl.instance.Planet_Modal.SetActive(false);
		PlanetGUIControl.instance.Planet_Modal_GUI.SetActive(false);
		PlanetGUIControl.instance.UI_Processing.SetActive(false);
		
		PlanetGUIControl.instance.Container_HideGroup.SetActive(true);
		PlanetGUIControl.instance.Container_Guage.SetActive(true);
		PlanetGUIControl.instance.BTN_MainMap.SetActive(true);
		PlanetGUIControl.instance.BTN_PuzzleShortCut.SetActive(true);
		PlanetGUIControl.instance.BTN_Mileage.SetActive(true);
		
		//Allow Flick to planet
		PlanetGUIControl.instance.CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = true;
	}
	/// <summary>
	/// The window slides away over 0.3s while the home view opens. The scene GUI is restored as on
	/// close, and the object is destroyed at 0.6s.
	/// </summary>
	public void openCafe(){
		
		SoundManager.instance.playCommonSound(0);
		
		Holoville.HOTween.HOTween.To(transform,0.3f,new Holoville.HOTween.TweenParms().Prop("localPosition", new Vector3(0f,1100f,0f),false).Ease (Holoville.HOTween.EaseType.EaseInBack));

		GLink.sharedInstance().setWidgetStartPosition(false, 60);
		GLink.sharedInstance().executeHome();

		if(GameStateManager.instance.getCurrentScene() == "PLANET"){
			PlanetGUIControl.instance.puzzleShortCut = false;
			PlanetGUIControl.instance.popUpContainerOpen = false;
			PlanetGUIControl.instance.Container_Guage.SetActive(true);
			
			StartCoroutine(showPlanetGUI());
		}else if(GameStateManager.instance.getCurrentScene() == "MAP"){
			MapGUIControl.instance.popUpContainerOpen = false;
			MapGUIControl.instance.Container_Guage.SetActive(true);
			
			StartCoroutine(showMapGUI());
		}
		
		Destroy(gameObject,0.6f);
	}
	
	public void openHowToPlay(){
		
		SoundManager.instance.playCommonSound(0);
		
		Holoville.HOTween.HOTween.To(transform,0.3f,new Holoville.HOTween.TweenParms().Prop("localPosition", new Vector3(0f,1100f,0f),false).Ease (Holoville.HOTween.EaseType.EaseInBack));
		
		if(GameStateManager.instance.getCurrentScene() == "PLANET"){
			// Invoke calls the method by name after 0.45s, once the 0.3s slide has ended.
			PlanetGUIControl.instance.Invoke("openPopUpHowToPlay",0.45f);
		}else if(GameStateManager.instance.getCurrentScene() == "MAP"){
			MapGUIControl.instance.Invoke("openPopUpHowToPlay",0.45f);
		}
		
		Destroy(gameObject,0.9f);
	}

	/// <summary>
	/// The settings window stays open under the language window; the modal stays up until hideModal
	/// is called.
	/// </summary>
	public void openLangSelect(){
		
		BTN_Modal.SetActive(true);
		SoundManager.instance.playCommonSound(0);
		
		GameObject langWindow = Instantiate (LangWindowPrefab) as GameObject;
		langWindow.transform.parent= GameObject.Find("UI Root").transform;
		
		langWindow.transform.localScale = Vector3.zero;
		langWindow.transform.localPosition = Vector3.zero;
		
		Holoville.HOTween.HOTween.To(langWindow.transform,0.3f,new Holoville.HOTween.TweenParms().Prop("localScale", Vector3.one,false).Ease (Holoville.HOTween.EaseType.EaseOutBack));
	}
	
	public void hideModal(){
		BTN_Modal.SetActive(false);
	}
	
	public void openShopCoupon(){
		Holoville.HOTween.HOTween.To(transform,0.3f,new Holoville.HOTween.TweenParms().Prop("localPosition", new Vector3(0f,1100f,0f),false).Ease (Holoville.HOTween.EaseType.EaseInBack));

		StartCoroutine(openShopCouponDely());
	}
	
	/// <summary>
	/// Opens shop menu 9 after the 0.3s slide, then destroys this window 0.9s later, 1.2s after the
	/// button press.
	/// </summary>
	IEnumerator openShopCouponDely(){
		yield return new WaitForSeconds(0.3f);
		
		if(GameStateManager.instance.getCurrentScene() == "PLANET"){
			PlanetGUIControl.instance.popUpContainerOpen = false;
			PlanetGUIControl.instance.ShowShopMenu(9);
		}else if(GameStateManager.instance.getCurrentScene() == "MAP"){
			MapGUIControl.instance.popUpContainerOpen = false;
			MapGUIControl.instance.ShowShopMenu(9);
		}
		
		Destroy(gameObject,0.9f);
	}
	
	/// <summary>
	/// After 0.3s this clears the map modals and re-enables the gallery so the map scrolls again.
	/// </summary>
	IEnumerator showMapGUI(){
		yield return new WaitForSeconds(0.3f);
		
		MapGUIControl.instance.Container_Modal.SetActive(false);
		
		//Re-Enable uniflow gallery
		MapGUIControl.instance.UniFlowGalleryObj.GetComponent<UniflowGallery>().enabled = true;
		MapGUIControl.instance.UniFlowGalleryObj.GetComponent<UniflowGallery>().mapModal.SetActive(false);
	}
	
	
	//FB
	public void FBLogInout(){
		BTN_Modal.SetActive(true);
		
		// The flag is set before the coroutine starts, so its first loop check passes while the
		// login is pending.
		isFBLoginProcess = true;
		
		StartCoroutine(AuthProcessing());
		
		FacebookManager.instance.CallFBLogin(2);
	}
	
	public void onFBLoggedin(){
		LB_Logout.text = "Logout";
		
		BTN_Modal.SetActive(false);
		UIProcessing.SetActive(false);
	}
	
	/// <summary>
	/// This does not hide BTN_Modal itself; a running AuthProcessing sees the cleared flag and
	/// hides it when its loop ends.
	/// </summary>
	public void onFBNeedLogin(){
		isFBLoginProcess = false;
		
		LB_Logout.text = "Login";
		
		UIProcessing.SetActive(false);
	}
	
	/// <summary>
	/// The first 0.1s delay lets the login call start before the spinner shows. The label then
	/// cycles through zero to five dots every 0.5s, using i%6, so the seventh tick shows one dot
	/// again. Whichever way the loop ends, the modal and spinner are hidden and the label matches
	/// the login state.
	/// </summary>
	public IEnumerator AuthProcessing(){
		
		yield return new WaitForSeconds(0.1f);
		UIProcessing.SetActive(true);
		
		string[] dotProcess = new string[6];
		dotProcess[0] = string.Empty;
		dotProcess[1] = ".";
		dotProcess[2] = "..";
		dotProcess[3] = "...";
		dotProcess[4] = "....";
		dotProcess[5] = ".....";
		int i = 0;
		
		while (!FB.IsLoggedIn && isFBLoginProcess){
			LB_Logout.text = string.Empty + dotProcess[i%6];
			i++;
			
			yield return new WaitForSeconds(0.5f);
			
			if(FB.IsLoggedIn || !isFBLoginProcess){
				break;
			}
		}
		
		if(FB.IsLoggedIn){
			BTN_Modal.SetActive(false);
			UIProcessing.SetActive(false);
			LB_Logout.text = "Logout";
		}else{
			BTN_Modal.SetActive(false);
			UIProcessing.SetActive(false);
			LB_Logout.text = "Login";
		}
	
		
	}
	
	//Kakao
	public void KakaoLogout(){
		// This only raises the modal blocker; nothing else runs here.
		BTN_Modal.SetActive(true);
	}
	
	public void KakaoUnregister(){
		BTN_Modal.SetActive(true);
	}
	
	//Member
	public void memberUnregister(){
		BTN_Modal.SetActive(true);
		// The modal stays up while the unregister request runs; nothing here lowers it.
		StartCoroutine(ServerDataManager.instance.unregisterService());
	}
	
	
	private void onUnregisterComplete(){
		StartCoroutine(ServerDataManager.instance.unregisterService());

	}

	
	private void onLogoutComplete(){
		StartCoroutine(ServerDataManager.instance.logoutService());

	}


	//Member
	private void onLogoutError(string status, string message){

		showAlertErrorMessage(status, message);
	}
	
	/// <summary>
	/// Each part is added only when it is non-null. For example, code "E1" with a null message
	/// gives "Error Code : E1", and a message alone starts with a newline.
	/// </summary>
	protected void showAlertErrorMessage( string code, string message){
		
		string errorString = string.Empty;
		
		if(code != null){
			errorString += "Error Code : " + code;
		}
		
		if(message != null){
			errorString += "\n";
			errorString += "Error Message : " + message;
		}
	}


}
