using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using Facebook.Unity;

public class PopUpFriendGiftController : MonoBehaviour {

	public UIScrollView FriendListScrollView;
	public UITable FriendRequestTable;

	public GameObject FriendGiftScrollObject;
	public GameObject[] UI_GiftBox;
	public GameObject UI_NoFriend;
	public GameObject BTN_Purchase;
	public GameObject BTN_FBLogin;
	public GameObject BTN_Close;

	public UILabel LB_Title;
	public UILabel LB_Title2;
	public UILabel LB_GiftName;
	public UILabel LB_Desc;
	public UILabel LB_BTNPurchase;
	public UILabel LB_NoFriend;
	public UILabel LB_RefundInfo;


	public GameObject Popup_Modal;
	public GameObject Popup_Indicator;
	public GameObject PopupNoFriend;
	
	Dictionary<string,int> friendTicketStatus = new Dictionary<string,int>();

	internal GameObject FObjectToSendGift = null;
	
	internal string friendKakaoID;
	internal string friendNickname;
	
	internal string itemID;

	int appFriendsCount = 0;
	
	// Use this for initialization
	void Start () {
		LB_Title.text = Language.Get("T_GIFTFRIEND");
		LB_Title2.text = Language.Get("T_GIFTFRIEND");
		LB_Desc.text = Language.Get("T_GIFTDESC");
		LB_NoFriend.text = Language.Get("T_NOFRIEND");
		LB_RefundInfo.text = Language.Get("T_NOREFUND");
		showModal();
		
		TextAsset jsonFile = (TextAsset)Resources.Load("GameInfo/ShopItemInfo", typeof(TextAsset));
		SimpleJSON.JSONNode shopItemInfo = SimpleJSON.JSONNode.Parse(jsonFile.text);
		
		if(itemID.Substring(0,8) == "GI_PACK1")
		{
			LB_GiftName.text = Language.Get("T_PACK1");
			UI_GiftBox[0].SetActive(true);
			UI_GiftBox[1].SetActive(false);
			UI_GiftBox[2].SetActive(false);
		}
		else if(itemID.Substring(0,8) == "GI_PACK2")
		{
			LB_GiftName.text = Language.Get("T_PACK2");
			UI_GiftBox[0].SetActive(false);
			UI_GiftBox[1].SetActive(true);
			UI_GiftBox[2].SetActive(false);
		}
		else if(itemID.Substring(0,8) == "GI_PACK3")
		{
			LB_GiftName.text = Language.Get("T_PACK3");
			UI_GiftBox[0].SetActive(false);
			UI_GiftBox[1].SetActive(false);
			UI_GiftBox[2].SetActive(true);
		}

		LB_BTNPurchase.text = Language.Get("T_PURCHASE");



		if(FB.IsLoggedIn == false || GameStateManager.instance.getFBUserID() == "-")
		{
			hideModal();
			onFBNeedLogin();
		}
		else
		{
			StartCoroutine(createFBFriendObject());

		}
		

	}
	
	public void callFBLogin()
	{
#if !UNITY_WEBGL
		showModal();
		BTN_FBLogin.SetActive (false);
		BTN_Close.GetComponent<BoxCollider>().enabled = false;
		FacebookManager.instance.CallFBLogin(NextStep.TO_FRIEND);
#endif
	}
	
	public void onFBNeedLogin()
	{
#if !UNITY_WEBGL
		UI_NoFriend.SetActive(true);
		BTN_FBLogin.SetActive (true);
		BTN_Close.GetComponent<BoxCollider>().enabled = true;
		hideModal();

#endif
	}
	
	public void onFBLoggedin()
	{
#if !UNITY_WEBGL
		BTN_FBLogin.SetActive (false);
		BTN_Close.GetComponent<BoxCollider>().enabled = true;
		hideModal();
#endif
	}
	
	public void onFBFriendGetComplete()
	{
#if !UNITY_WEBGL
		BTN_FBLogin.SetActive (false);
		FriendRequestTable.Reposition();
		FriendListScrollView.ResetPosition();
		hideModal();
#endif
	}
	
	public IEnumerator createFBFriendObject()
	{
		
		yield return new WaitForSeconds(0.5f);
		Dictionary<string,string[]> friendList = GameStateManager.instance.getMyFriendList();

		int i = 0;
		foreach(KeyValuePair<string, string[]> iFriend in friendList)
		{
			GameObject o = (GameObject)Instantiate(FriendGiftScrollObject);
			o.transform.parent = FriendRequestTable.gameObject.transform;
			o.transform.localPosition = Vector3.zero;
			o.transform.localScale = Vector3.one;
			o.GetComponent<UIDragScrollView>().scrollView = this.FriendListScrollView;
			
			o.name = "FRScrollObject" + i.ToString("D3");

			o.GetComponent<ScrollObjectFriendGift>().profileImg.url = iFriend.Value[1];
			o.GetComponent<ScrollObjectFriendGift>().friendKakaoID = iFriend.Key;
			o.GetComponent<ScrollObjectFriendGift>().friendNickname = iFriend.Value[0];
			o.GetComponent<ScrollObjectFriendGift>().LB_Nickname.text = iFriend.Value[0];
			
			
			i++;
		}
		FriendRequestTable.Reposition();
		FriendListScrollView.ResetPosition();
		hideModal();
		if(i == 0)
		{
			UI_NoFriend.SetActive(true);
		}
	}
	

	public void purchaseGift()
	{
		if(FObjectToSendGift == null)
		{
			Popup_Modal.SetActive(true);
			Popup_Indicator.SetActive(false);
			showNoFriendPopUp();
		}
		else
		{
			showModal();
			PopUpShopController popupShop = GameObject.Find("Container_Shop").GetComponent<PopUpShopController>();
			popupShop.friendIDGift = friendKakaoID;
			popupShop.friendNameGift = friendNickname;
			popupShop.buyPackItemArrage(itemID);
		}
	}
	
	void showNoFriendPopUp()
	{
		GameObject o = (GameObject)Instantiate(PopupNoFriend);
		o.GetComponent<PopUpCommon>().openFrom = 3;
		o.GetComponent<PopUpCommon>().popupID = 9;
		o.transform.parent = GameObject.Find("UI Root").transform;
		o.transform.localScale = Vector3.zero;
		o.transform.localPosition = Vector3.zero;
		HOTween.To(o.transform,0.3f,new TweenParms().Prop("localScale", new Vector3(1,1,1)).Ease(EaseType.EaseOutBack));
	}
	
	public void showModal()
	{
		Popup_Modal.SetActive(true);
		Popup_Indicator.SetActive(true);
	}
	
	public void hideModal()
	{
		Popup_Modal.SetActive(false);
		Popup_Indicator.SetActive(false);
	}
	
	public void closeFriendWindow()
	{	
		SoundManager.instance.playCommonSound(CommonSoundID.CS_BUTTONBACK);
		HOTween.To(transform,0.3f,new TweenParms().Prop("localScale", new Vector3(0,0,0)).Ease(EaseType.EaseInBack));

		GameObject.Find("Container_Shop").GetComponent<PopUpShopController>().ShopModal.SetActive(false);
		Destroy(this.gameObject,0.5f);
	}
	
	
}
