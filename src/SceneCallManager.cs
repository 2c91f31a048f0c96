/*
 * Keeps one persistent manager alive across scene loads that handles push registration, the
 * overlays shown on resume or during data work, and scene changes. On start it initializes GCM and
 * stores a registration id, which later callbacks update. When the app returns from the
 * background, it builds a network-check overlay from the loadingGUI prefab and starts a connection
 * check. Pausing during an unfinished puzzle opens the pause dialog instead. Scene loads show a
 * loading overlay, switch off the current scene's roots by scene name, then start the load.
 * networkSign and waitingSign hold the live overlay instances that the close methods destroy.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System;
public class SceneCallManager : MonoBehaviour
{
	private static SceneCallManager 		_instance;
	/// <summary>
	/// Falls back to a component already in the scene and marks it persistent when Awake has not
	/// yet set the field.
	/// </summary>
	public static SceneCallManager instance{
		get{
			if(_instance == null){
				_instance = GameObject.FindObjectOfType<SceneCallManager>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}
	
	/// <summary>
	/// Handle of the last load started by LoadALevel, kept here because that coroutine ends without
	/// waiting on it.
	/// </summary>
	private AsyncOperation async = null;
	private float percentageLoaded = 0.0f;
	
	public GameObject loadingGUI;
	public GameObject popupNoConnect;
	public GameObject modalBG;
	/// <summary>
	/// Holds either the overlay from openWaitingSign or a no-connect popup, whichever was created
	/// last.
	/// </summary>
	private GameObject waitingSign			= null;
	/// <summary>
	/// The overlay from openNetworkSign or dataProcessingCheck; while it is set, neither of those
	/// creates another one.
	/// </summary>
	private GameObject networkSign			= null;
	public string GCM_REGID					= string.Empty;
	
	void Awake()
	{			
		Screen.sleepTimeout = SleepTimeout.NeverSleep;	
		
		// The first instance persists; a later copy, such as one in a reloaded scene, destroys its
		// own GameObject.
		if(_instance == null){
			_instance = this;
			DontDestroyOnLoad (this);
		}else if(this != _instance){
			Destroy(this.gameObject);
		}
		
		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = true;
		Screen.autorotateToPortrait = false;
		Screen.autorotateToPortraitUpsideDown = false;
	}
	
	void Start()
	{	
		onInitGCMRegister();
	}
	
	/// <summary>
	/// The id comes straight from an existing registration, or later through the registered
	/// callback after Register.
	/// </summary>
	private void onInitGCMRegister(){
		GCM.Initialize ();
		
		if ( GCM.IsRegistered() ) {
			GCM_REGID = GCM.GetRegistrationId(); 
		}else{
			GCM.Register(AppConfig.SENDER_IDS);
		}
		
		GCM.SetRegisteredCallback( (string registrationId) =>            
		{
			// Ids of 10 characters or fewer are ignored and the previous value is kept.
			if(registrationId.Length > 10){
				GCM_REGID = registrationId;
			}
		}
		);
		
		GCM.SetErrorCallback( (string errorId) =>            
		{ 
			GCM_REGID = string.Empty;
		}
		);
	}
	
	void OnApplicationPause(bool pauseStatus) 
	{
		if(!pauseStatus) // App coming back
		{
			// Each condition blocks stacking a second check overlay or covering the loading scene,
			// the purchase UI or the Facebook UI.
			if( GameStateManager.instance.getCurrentScene() != "LOADING"
			   && !GameObject.Find("UI_NetworkCheck") 
			   && networkSign == null
			   && !GameStateManager.instance.getIABOpen()
			   && !FacebookManager.instance.isFBUIOpened
			   ){
				StartCoroutine(openNetworkSign());
			}
		}else{
			if(GameStateManager.instance.getCurrentScene() == "PUZZLE" && !PuzzleUIManager.instance.isFinish){
				PuzzleGUIControl.instance.openPauseDialog();
			}
		}
	}
	
	void OnApplicationFocus(bool focusStatus) 
	{
		// Reapplied on every focus change so the game stays landscape-only.
		Screen.autorotateToPortrait = false;
		Screen.autorotateToPortraitUpsideDown = false;
	}
	
	/// <summary>
	/// Needs networkSign and an object named UI_NetworkCheck to exist; it hides the check panel,
	/// then after another 0.5 s (1 s in total) puts the popup inside that overlay.
	/// </summary>
	public IEnumerator openPopupNoConnect() 
	{
		yield return new WaitForSeconds(0.5f);
		networkSign.GetComponent<SceneResumeManager>().UI_NetworkCheck.SetActive(false);
		yield return new WaitForSeconds(0.5f);
		waitingSign = Instantiate(popupNoConnect) as GameObject;
		waitingSign.transform.parent = GameObject.Find("UI_NetworkCheck").transform;
		waitingSign.transform.localScale = Vector3.one;
		waitingSign.transform.localPosition = Vector3.zero;	
		waitingSign.name = "UI_NoConnect";
	}
	
	/// <summary>
	/// Unlike the first variant, this one does not need a network overlay: it parents under UI Root
	/// at 1.5x scale with popup id 100.
	/// </summary>
	public IEnumerator openPopupNoConnect2() 
	{
		yield return new WaitForSeconds(0.5f);
		waitingSign = Instantiate(popupNoConnect) as GameObject;
		waitingSign.GetComponent<PopUpCommon>().popupID = 100;
		waitingSign.transform.parent = GameObject.Find("UI Root").transform;
		waitingSign.transform.localScale = new Vector3(1.5f,1.5f,1f);
		waitingSign.transform.localPosition = Vector3.zero;	
		waitingSign.layer = 8;
		waitingSign.layer = LayerMask.NameToLayer("PopUp GUI");
		waitingSign.name = "UI_NoConnect";
	}
	
	public IEnumerator openNetworkSign() 
	{
		// The overlay starts with its root alpha at 0 and the check panel showing, so nothing is
		// visible until the fade.
		networkSign = Instantiate( loadingGUI, loadingGUI.transform.position, Quaternion.identity) as GameObject;
		networkSign.name = "UI_NetworkCheck";
		networkSign.GetComponent<SceneResumeManager>().hideRoot();
		yield return new WaitForSeconds(0.5f);
		StartCoroutine(ServerDataManager.instance.checkConnection(1));
		// Unity reports a destroyed object as null, so if closeNetworkSign ran during the wait, no
		// fade-in happens.
		if(networkSign != null) { 
			networkSign.GetComponent<SceneResumeManager>().startFadeIn(); 
			if(GameStateManager.instance.getCurrentScene() == "PUZZLE"){
				PuzzleGUIControl.instance.Game_Modal.SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// Same overlay as openNetworkSign, but shown at once with no wait and no connection check.
	/// </summary>
	public void dataProcessingCheck() 
	{
		if(networkSign == null){
			networkSign = Instantiate( loadingGUI, loadingGUI.transform.position, Quaternion.identity) as GameObject;
			networkSign.name = "UI_NetworkCheck";
			networkSign.GetComponent<SceneResumeManager>().hideRoot();
			networkSign.GetComponent<SceneResumeManager>().startFadeIn();
			if(GameStateManager.instance.getCurrentScene() == "PUZZLE"){
				PuzzleGUIControl.instance.Game_Modal.SetActive(true);
			}
		}
	}
	
	public void closeNetworkSign() 
	{
		Destroy(networkSign.gameObject);
	}
	
	/// <summary>
	/// The overlay is left unnamed, so showLoadingGUI and LoadALevel do not see it when they search
	/// by name.
	/// </summary>
	public IEnumerator openWaitingSign(float delay) 
	{
		yield return new WaitForSeconds(delay);
		waitingSign = Instantiate( loadingGUI, loadingGUI.transform.position, Quaternion.identity) as GameObject;
	}
	
	public void closeWaitingSign() 
	{
		Destroy(waitingSign.gameObject);
	}

	public IEnumerator showLoadingGUI(float delay = 0.0f) 
	{	
		yield return new WaitForSeconds(delay);
		
		// The "loadingGUI" name lets this Find detect an overlay already shown, so only one is
		// created; in the three known scenes the UI Root panel is dimmed to 0.1.
		if( !GameObject.Find("loadingGUI")){
			GameObject loadingGUIObject = Instantiate( loadingGUI, loadingGUI.transform.position, Quaternion.identity) as GameObject;
			loadingGUIObject.name = "loadingGUI";
			
			if(GameStateManager.instance.getCurrentScene() == "MAP")
			{
				GameObject.Find("UI Root").GetComponent<UIPanel>().alpha = 0.1f;
			}
			else if(GameStateManager.instance.getCurrentScene() == "PLANET")
			{
				GameObject.Find("UI Root").GetComponent<UIPanel>().alpha = 0.1f;
			}
			else if(GameStateManager.instance.getCurrentScene() == "PUZZLE")
			{
				GameObject.Find("UI Root").GetComponent<UIPanel>().alpha = 0.1f;
			}
		}
	}
	
	public IEnumerator LoadALevel(string sceneName, bool initLoading = false) 
	{	
		// With initLoading false, the overlay is shown and the 0.15 s wait gives it time to appear
		// before the scene roots are switched off.
		if(!initLoading && !GameObject.Find("loadingGUI") )
		{
			GameObject loadingGUIObject = Instantiate( loadingGUI, loadingGUI.transform.position, Quaternion.identity) as GameObject;
			loadingGUIObject.name = "loadingGUI";
			yield return new WaitForSeconds(0.15f);
		}
		
		// Turning off the current scene's cameras and UI roots by name keeps them from drawing
		// over the overlay while the new scene loads.
		if(GameStateManager.instance.getCurrentScene() == "MAP")
		{
			GameObject uniflowGallery = GameObject.Find("prefab_UniflowGallery");
			uniflowGallery.SetActive(false);
			GameObject uiRootWorld = GameObject.Find("UI Root");
			uiRootWorld.SetActive(false);
		}
		else if(GameStateManager.instance.getCurrentScene() == "PLANET")
		{
			GameObject background = GameObject.Find("Backgrounds");
			background.SetActive(false);
			GameObject uiRoot = GameObject.Find("UI Root");
			GameObject mainCameraAxis = GameObject.Find("MainCameraAxis");
			
			mainCameraAxis.SetActive(false);
			uiRoot.SetActive(false);
		}
		else if(GameStateManager.instance.getCurrentScene() == "PUZZLE")
		{
			GameObject.Find("Main Camera").SetActive(false);
			GameObject.Find("UI Root").SetActive(false);
		}
		
		// Single mode unloads the current scene when the load completes; the persistent manager
		// survives.
		async = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Single);
	}
	
	public IEnumerator LoadALevelAdditive(string sceneName, bool initLoading = false){
		
		if(!initLoading){
			Instantiate( loadingGUI, loadingGUI.transform.position, Quaternion.identity);
			yield return new WaitForSeconds(0.1f);
		}
		
		// Despite the method name, this replaces the current scene synchronously and keeps no
		// async handle.
		SceneManager.LoadScene(sceneName, LoadSceneMode.Single);
	}
}
