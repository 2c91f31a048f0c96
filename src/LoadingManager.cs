/*
 * Drives the loading scene. Awake publishes the singleton, records the scene, picks a language on
 * first run from the device language, then applies the stored language and its logo. Start fills
 * localized labels, runs the server network check and, when a Facebook session already exists,
 * hides the login button. Facebook login shows an animated dot indicator until onFBLoggedin or
 * onFBNeedLogin clears isFBLoginProcess. checkStartGame either registers a new member or logs in
 * with the stored decrypted ID, and the popup coroutines spawn update or maintenance windows under
 * UI Root with a scale-in tween.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using Holoville.HOTween;

public class LoadingManager : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so it refers to the most recently awoken loader.
	/// </summary>
	public static LoadingManager instance;
	
	public UILabel LB_Loading;
	public UILabel LB_Login;
	public UILabel LB_Restart;
	public UILabel LB_Terms;
	public UILabel LB_Privacy;
	
	public BoxCollider FBLoginCollider;
	
	public GameObject[] GameLogo;
	public GameObject kakaoLogin;
	public GameObject kakaoLoginEng;
	public GameObject gameStart;
	public GameObject UIProcessing;
	public GameObject popupGameUpdate;
	public GameObject popupGameUpdateYN;
	public GameObject popupGameAgree;
	public GameObject popupGuestPlay;
	public GameObject popupSystemMaintenance;
	public GameObject UI_CheckTerms;
	public GameObject UI_CheckPrivacy;
	
	/// <summary>
	/// Overwritten from SceneCallManager just before login and sent along with the member number.
	/// </summary>
	public string GCM_REGID = string.Empty;
	/// <summary>
	/// True while a login attempt is pending; AuthProcessing polls it, and both login result
	/// callbacks clear it.
	/// </summary>
	internal bool isFBLoginProcess;
	
	/// <summary>
	/// Checkbox states toggled by checkTerms and checkPrivacy; both start false.
	/// </summary>
	private bool isCheckTerms;
	private bool isCheckPrivacy;
	
	void Awake()
	{
		instance = this;
		
		GameStateManager.instance.setCurrentScene("LOADING");
		
		// -1 means no language is stored yet; the device language maps to an index from 0 to 4,
		// and any unlisted language falls back to English (0).
		if(GameStateManager.instance.getLang() == -1)
		{
			if(Application.systemLanguage == SystemLanguage.English)
			{
				GameStateManager.instance.setLang(0); // EN
				Language.SwitchLanguage(LanguageCode.EN);
			}
			else if(Application.systemLanguage == SystemLanguage.Korean)
			{
				GameStateManager.instance.setLang(1); // KOR
				Language.SwitchLanguage(LanguageCode.KO);
			}
			else if(Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.Chinese)
			{
				GameStateManager.instance.setLang(2); // ZS
				Language.SwitchLanguage(LanguageCode.ZS);
			}
			else if(Application.systemLanguage == SystemLanguage.ChineseTraditional)
			{
				GameStateManager.instance.setLang(3); // ZT
				Language.SwitchLanguage(LanguageCode.ZT);
			}
			else if(Application.systemLanguage == SystemLanguage.Japanese)
			{
				GameStateManager.instance.setLang(4); // JA
				Language.SwitchLanguage(LanguageCode.JA);
			}
			else
			{
				GameStateManager.instance.setLang(0); // EN
				Language.SwitchLanguage(LanguageCode.EN);
			}
		}
		
		// Applies the stored index: Korean (1) shows GameLogo[0] and every other language shows
		// GameLogo[1], so the array needs two entries; an index outside 0 to 4 is reset to
		// English.
		if(GameStateManager.instance.getLang() == 0)
		{
			GameLogo[0].SetActive(false);
			GameLogo[1].SetActive(true);
			Language.SwitchLanguage(LanguageCode.EN);
			GameStateManager.instance.setLang(0);
		}
		else if(GameStateManager.instance.getLang() == 1)
		{
			GameLogo[0].SetActive(true);
			GameLogo[1].SetActive(false);
			Language.SwitchLanguage(LanguageCode.KO);
			GameStateManager.instance.setLang(1);
		}
		else if(GameStateManager.instance.getLang() == 2)
		{
			GameLogo[0].SetActive(false);
			GameLogo[1].SetActive(true);
			Language.SwitchLanguage(LanguageCode.ZS);
			GameStateManager.instance.setLang(2);
		}
		else if(GameStateManager.instance.getLang() == 3)
		{
			GameLogo[0].SetActive(false);
			GameLogo[1].SetActive(true);
			Language.SwitchLanguage(LanguageCode.ZT);
			GameStateManager.instance.setLang(3);
		}
		else if(GameStateManager.instance.getLang() == 4)
		{
			GameLogo[0].SetActive(false);
			GameLogo[1].SetActive(true);
			Language.SwitchLanguage(LanguageCode.JA);
			GameStateManager.instance.setLang(4);
		}
		else
		{
			GameLogo[0].SetActive(false);
			GameLogo[1].SetActive(true);
			Language.SwitchLanguage(LanguageCode.EN);
			GameStateManager.instance.setLang(0);
		}
	}
	
	void Start()
	{
		LB_Loading.text = string.Empty;
		
		LB_Restart.text = Language.Get("GAME_START", "Sheet1");
		LB_Terms.text = Language.Get("AGREE_TERMS", "Sheet1");
		LB_Privacy.text = Language.Get("AGREE_PRIVACY", "Sheet1");
		
		ServerDataManager.instance.loginNetworkCheck();
		
		GameStateManager.instance.setLandmarkDataAssignMode(0);
		
		// An existing Facebook session hides the login button and moves the start button down to y
		// = -600.
		if(FacebookManager.instance.isFBLogin())
		{
			alreadyFBLoggedin();
		}
	}
	
	/// <summary>
	/// The checkmark and the flag are toggled together so they always match.
	/// </summary>
	public void checkTerms()
	{
		if(isCheckTerms)
		{
			UI_CheckTerms.SetActive(false);
			isCheckTerms = false;
		}
		else
		{
			UI_CheckTerms.SetActive(true);
			isCheckTerms = true;
		}
	}
	
	public void checkPrivacy()
	{
		if(isCheckPrivacy)
		{
			UI_CheckPrivacy.SetActive(false);
			isCheckPrivacy = false;
		}
		else
		{
			UI_CheckPrivacy.SetActive(true);
			isCheckPrivacy = true;
		}
	}
	
	public void openTermsURL()
	{
		Application.OpenURL("http://fentavo.com/terms/termsofuse.html");
	}
	
	public void openPrivacyURL()
	{
		Application.OpenURL("http://fentavo.com/privacy/privacypolicy.html");
	}
	
	public void callFBLogin()
	{
		// The collider is disabled so repeated taps cannot start a second login; both result
		// callbacks enable it again.
		FBLoginCollider.enabled = false;
		isFBLoginProcess = true;
		LB_Login.text = ".";
		
		// The dot animation only runs when not yet logged in, but the login call is made either
		// way.
		if(!FB.IsLoggedIn)
		{
			StartCoroutine(AuthProcessing());
		}
		// Facebook Login relative functions
		FacebookManager.instance.CallFBLogin(0);
	}
	
	public IEnumerator AuthProcessing()
	{
		UIProcessing.SetActive(true);
		// The six frames cycle by i % 6: i = 0 gives an empty label, 1 gives one dot, and 7 gives
		// one dot again.
		string[] dotProcess = new string[] {string.Empty, ".", "..", "...", "....", "....."};
		int i = 0;
		
		yield return new WaitForSeconds(0.1f);
		
		// Updates every 0.5 s and stops as soon as login succeeds or a callback clears
		// isFBLoginProcess; those callbacks, not this loop, hide the processing overlay.
		while(!FB.IsLoggedIn && this.isFBLoginProcess)
		{
			LB_Login.text = string.Empty + dotProcess[i % 6];
			i++;
			yield return new WaitForSeconds(0.5f);
			
			if(FB.IsLoggedIn || !this.isFBLoginProcess)
			{
				break;
			}
		}
	}
	
	public void alreadyFBLoggedin()
	{
		FBLoginCollider.gameObject.SetActive(false);
		gameStart.transform.localPosition = new Vector3(0, -600, 0);
	}
	
	public void onFBLoggedin()
	{
		// Ends the AuthProcessing loop, re-enables the login button and hides the overlay;
		// onFBNeedLogin does the same but labels the button Login.
		this.isFBLoginProcess = false;
		LB_Login.text = "Logout";
		FBLoginCollider.enabled = true;
		UIProcessing.SetActive(false);
	}
	
	public void onFBNeedLogin()
	{
		this.isFBLoginProcess = false;
		LB_Login.text = "Login";
		FBLoginCollider.enabled = true;
		UIProcessing.SetActive(false);
	}
	
	public void openGameAgree()
	{
		// The window spawns at zero scale under UI Root and tweens to full size over 0.3 s; the
		// update and maintenance popups follow the same pattern.
		GameObject objWindow = (GameObject) Instantiate(popupGameAgree);
		objWindow.transform.parent = GameObject.Find("UI Root").transform;
		objWindow.transform.localScale = Vector3.zero;
		objWindow.transform.localPosition = Vector3.zero;
		
		HOTween.To(objWindow.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
	}
	
	public void checkStartGame()
	{
		// The start and login buttons are hidden so the flow cannot be triggered twice.
		this.gameStart.SetActive(false);
		FBLoginCollider.gameObject.SetActive(false);
		
		// "-" marks that no member ID is stored, so a new member is registered; otherwise the
		// stored ID is decrypted before login.
		if(GameStateManager.instance.getJoyMemberID() == "-")
		{
			StartCoroutine(ServerDataManager.instance.registerJoyMember());
		}
		else
		{
			string memberNo = SecurityUtility.DecryptData(GameStateManager.instance.getJoyMemberID());
			// The value comes from SceneCallManager on each call, so anything set on this field
			// beforehand is replaced.
			GCM_REGID = SceneCallManager.instance.GCM_REGID;
			StartCoroutine(ServerDataManager.instance.loginService(memberNo, GCM_REGID));
		}
	}
	
	public IEnumerator openGameUpdatePopUp(string url)
	{
		yield return new WaitForSeconds(0.2f);
		
		GameObject WindowObject = (GameObject) Instantiate(popupGameUpdate);
		PopUpGameUpdate WindowScript = WindowObject.GetComponent<PopUpGameUpdate>();
		
		// The store URL is set before the window is parented and shown, so it is already in place
		// when the tween starts.
		WindowScript.openStoreURL = url;
		WindowObject.transform.parent = GameObject.Find("UI Root").transform;
		WindowObject.transform.localScale = Vector3.zero;
		WindowObject.transform.localPosition = Vector3.zero;
		
		yield return new WaitForSeconds(0.1f);
		
		HOTween.To(WindowObject.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
	}
	
	public IEnumerator openGameUpdatePopUpYN(string url)
	{
		yield return new WaitForSeconds(0.2f);
		
		// Same flow as openGameUpdatePopUp but uses the popupGameUpdateYN prefab, which must also
		// carry PopUpGameUpdate.
		GameObject WindowObject = (GameObject) Instantiate(popupGameUpdateYN);
		PopUpGameUpdate WindowScript = WindowObject.GetComponent<PopUpGameUpdate>();
		
		WindowScript.openStoreURL = url;
		WindowObject.transform.parent = GameObject.Find("UI Root").transform;
		WindowObject.transform.localScale = Vector3.zero;
		WindowObject.transform.localPosition = Vector3.zero;
		
		yield return new WaitForSeconds(0.1f);
		
		HOTween.To(WindowObject.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
	}
	
	public IEnumerator openSystemMaintenancePopUp(string workTime)
	{
		yield return new WaitForSeconds(0.2f);
		
		GameObject WindowObject = (GameObject) Instantiate(popupSystemMaintenance);
		PopUpMaintenance WindowScript = WindowObject.GetComponent<PopUpMaintenance>();
		
		// The maintenance time text is handed to PopUpMaintenance before the window is shown.
		WindowScript.workTime = workTime;
		WindowObject.transform.parent = GameObject.Find("UI Root").transform;
		WindowObject.transform.localScale = Vector3.zero;
		WindowObject.transform.localPosition = Vector3.zero;
		
		yield return new WaitForSeconds(0.1f);
		
		HOTween.To(WindowObject.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
	}
}
