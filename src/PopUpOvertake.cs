/*
 * Plays the overtake celebration popup. Start fills the labels from the language sheet and the
 * friend data, and slides the two profile frames into place. It then spawns a halo effect under
 * the UI Root, plays two map sounds and lifts the modal about 4.6 seconds after opening (1.3 + 0.3
 * + 3). From there the player can close the popup or boast. Boasting captures the screen as a PNG
 * and passes it to FacebookManager. closePopUp and boastOvertake both shrink the popup, then open
 * either the deploy popup for NEW_LM_ID or the puzzle-starting GUI before the object is destroyed.
 */
using UnityEngine;
using System.Collections;

public class PopUpOvertake : MonoBehaviour {

	public UILabel LB_Title;
	public UILabel LB_Desc;
	public UILabel LB_Desc2;
	public UILabel LB_Boast;
	public GameObject FrameUp;
	public GameObject FrameDown;
	public FriendFrameNguiManager FrameFProfile;
	public UILabel LB_NameUp;
	public UILabel LB_NameDown;
	public UILabel LB_StageUp;
	public UILabel LB_StageDown;
	public GameObject BG_Modal;
	public GameObject effectHalo;
	public GameObject UI_Processing;
	public GameObject BTN_Boast;
	/// <summary>
	/// Index 0 must hold the friend's display name and index 1 the profile image URL; Start and
	/// takeBoastScreenshot read those two slots directly.
	/// </summary>
	public string[] friendInfo;
	public GameObject PopUpKakaoConfirm;


	/// <summary>
	/// The halo is created in Start and destroyed by whichever exit path runs.
	/// </summary>
	GameObject effectInstance;

	internal GameObject FObjectToDestroy;
	internal string friendKakaoID;
	internal byte[] screenshot;

	/// <summary>
	/// An empty value makes closing go to the puzzle-starting GUI; any other value opens the deploy
	/// popup with this id instead.
	/// </summary>
	public string NEW_LM_ID = string.Empty;

	IEnumerator Start () {
		LB_Title.text = Language.Get("T_OVERTAKE","Sheet1");
		LB_Desc.text = Language.Get("T_OVERTAKE1","Sheet1");
		LB_Desc2.text = Language.Get("T_OVERTAKE2","Sheet1");
		LB_Boast.text = Language.Get("T_BOAST","Sheet1");

		BG_Modal.SetActive(true);
		UI_Processing.SetActive(false);

		LB_NameUp.text = GameStateManager.instance.getFBName();
		LB_NameDown.text = friendInfo[0];

		LB_StageUp.text = GameStateManager.instance.getMyPuzzleLevel().ToString();
		// The lower frame shows one level below the player, e.g. level 12 gives 12 above and 11
		// below.
		LB_StageDown.text = (GameStateManager.instance.getMyPuzzleLevel()-1).ToString();

		FrameFProfile.friendProfileImgN.url = friendInfo[1];
		FrameFProfile.friendProfileImgN.showImgProfile();

		// The final argument false makes the target an absolute local position. With the 0.5s
		// delay and the 1s tween, both frames settle 1.5s after opening.
		Holoville.HOTween.HOTween.To(FrameUp.transform,1f,new Holoville.HOTween.TweenParms().Prop("localPosition", new Vector3(90f, 76f, 0f),false).Ease(Holoville.HOTween.EaseType.EaseOutSine).Delay(0.5f));
		Holoville.HOTween.HOTween.To(FrameDown.transform,1f,new Holoville.HOTween.TweenParms().Prop("localPosition", new Vector3(-75f, -67f, 0f),false).Ease(Holoville.HOTween.EaseType.EaseOutSine).Delay(0.5f));

		yield return new WaitForSeconds(1.3f);

		effectInstance = Instantiate (effectHalo,transform.position,Quaternion.identity) as GameObject;
		// The halo is parented to the UI Root rather than to the popup, so destroying the popup
		// does not remove it; each exit path destroys it explicitly.
		effectInstance.transform.parent= GameObject.Find("UI Root").transform;
		effectInstance.transform.localScale = new Vector3(1f,1f,1f);
		effectInstance.transform.localPosition = new Vector3(0f,0f,-25f);

		SoundManager.instance.playMapSound(5);

		yield return new WaitForSeconds(0.3f);

		SoundManager.instance.playMapSound(6);

		yield return new WaitForSeconds(3f);

		// The modal stays up until the whole intro has played, so the buttons cannot be pressed
		// during it.
		BG_Modal.SetActive(false);

	}

	public void closePopUp(){
		
		SoundManager.instance.playCommonSound(0);
		
		Holoville.HOTween.HOTween.To(transform,0.2f,new Holoville.HOTween.TweenParms().Prop("localScale", new Vector3(0f,0f,0f),false).Ease (Holoville.HOTween.EaseType.EaseInBack));
		
		// The popup shrinks over 0.2s, the deploy popup opens after 0.3s, and this object is
		// removed at 0.45s, once both animations are past.
		if(NEW_LM_ID != string.Empty)
		{
			StartCoroutine(MapGUIControl.instance.openPopupLMDeploy(0.3f, NEW_LM_ID));
			Destroy(effectInstance);
			Destroy(gameObject, 0.45f);
		}else{
			Destroy(effectInstance);
			//open PuzzleStarting GUI
			StartCoroutine(openPuzzleStarting());
		}
	}
	public void showupOvertake(){

		SoundManager.instance.playCommonSound(0);

		StartCoroutine(takeBoastScreenshot());

	}

	/// <summary>
	/// ReadPixels must run after WaitForEndOfFrame so the frame buffer holds the finished frame;
	/// the capture covers the whole screen.
	/// </summary>
	public IEnumerator takeBoastScreenshot(){

		BG_Modal.SetActive(true);

		yield return new WaitForEndOfFrame ();

		int width = Screen.width;
		int height = Screen.height;
		
		// RGB24 without mipmaps is enough for a PNG snapshot without alpha.
		Texture2D tex = new Texture2D (width, height, TextureFormat.RGB24, false);
		tex.ReadPixels (new Rect (0, 0, width, height), 0, 0);
		tex.Apply ();

		screenshot = tex.EncodeToPNG();

		string friend_name = MapGUIControl.instance.overtakeFriendName;

		WWWForm wwwForm = new WWWForm();
		wwwForm.AddBinaryData( "image", screenshot, "joyplanet_boast.png"); 
		wwwForm.AddField( "message", "Wow! I've overtaken '" + friend_name + "' on the Joy Planet!" );


		// The boast button stays hidden and the spinner stays visible until hideModal clears the
		// modal and spinner.
		BTN_Boast.SetActive(false);
		UI_Processing.SetActive(true);
		
		// Without publish permission nothing is posted here; only the publish login is started,
		// and the bytes remain in screenshot.
		if(FacebookManager.instance.checkPublishPermission())
		{
			FacebookManager.instance.postBoastScreenshot(friendInfo[0],screenshot);
		}else{
			FacebookManager.instance.CallFBLoginForPublish();
		}
	}

	public void hideModal(){
		BG_Modal.SetActive(false);
		UI_Processing.SetActive(false);
	}

	/// <summary>
	/// Follows the same exit as closePopUp, but without the click sound.
	/// </summary>
	public void boastOvertake(){
		//close popUP
		Holoville.HOTween.HOTween.To(transform,0.2f,new Holoville.HOTween.TweenParms().Prop("localScale", new Vector3(0f,0f,0f),false).Ease (Holoville.HOTween.EaseType.EaseInBack));

		if(NEW_LM_ID != string.Empty)
		{
			StartCoroutine(MapGUIControl.instance.openPopupLMDeploy(0.3f, NEW_LM_ID));
			Destroy(effectInstance);
			Destroy(gameObject, 0.45f);
		}else{
			Destroy(effectInstance);
			//open PuzzleStarting GUI
			StartCoroutine(openPuzzleStarting());
		}
	}

	/// <summary>
	/// parentObject lets the spawned confirm popup refer back to this popup. It grows from scale 0
	/// to 1 after a 0.2s delay.
	/// </summary>
	public void showKakaoConfirmPopUp(int msgType, string friendName){
		BG_Modal.SetActive(true);
		
		GameObject alertPopup = Instantiate (PopUpKakaoConfirm) as GameObject;
		alertPopup.GetComponent<PopUpKakaoConfirm>().msgType = msgType;
		alertPopup.GetComponent<PopUpKakaoConfirm>().friendName = friendName;
		alertPopup.GetComponent<PopUpKakaoConfirm>().parentObject = gameObject;
		
		
		alertPopup.transform.parent= GameObject.Find("UI Root").transform;
		alertPopup.transform.localScale = new Vector3(0f,0f,0f);
		alertPopup.transform.localPosition = new Vector3(0f,0f,0f);
		
		Holoville.HOTween.HOTween.To(alertPopup.transform,0.3f,new Holoville.HOTween.TweenParms().Prop("localScale", new Vector3(1f,1f,1f),false).Ease (Holoville.HOTween.EaseType.EaseOutBack).Delay(0.2f));
	}

	/// <summary>
	/// Opens the puzzle-starting GUI 0.3s after the call, and this popup is gone 0.45s after that
	/// (0.75s in total).
	/// </summary>
	IEnumerator openPuzzleStarting(){
		
		yield return new WaitForSeconds(0.3f);
		
		MapGUIControl.instance.openPuzzleStartingGUI();
		
		//close popup_overtake
		Destroy(gameObject, 0.45f);
	}
}
