/*
 * Shows one entry of the notice list held by GameStateManager, chosen by index. Element 0 of the
 * record is the image URL, and element 1 is an optional link that opens on tap. Closing plays a
 * shrink tween and saves the don't-show choice. It then opens the popup for the next index or,
 * after the last notice, clears the records and opens the next map popup using a fixed priority of
 * operation flags.
 */
using System;
using UnityEngine;
using Holoville.HOTween;

public class PopupNoticeManager : MonoBehaviour {

	public WWWUINotice NoticeImg;
	public GameObject BTN_Check;

	public UILabel LB_DONTSHOW;
	public UILabel LB_CONFIRM;

	/// <summary>
	/// Index into getNoticeRecords(). It must be set before Start runs, because Start reads the
	/// record at once.
	/// </summary>
	public int noticeIndex;

    /// <summary>
    /// Toggled by checkNoShow and read once in closeWindow to decide whether setNoticeNoShow is
    /// called.
    /// </summary>
    private bool noshowCheck = false;
    /// <summary>
    /// Set after the first closeWindow call, so repeated taps during the close tween do not run the
    /// chain again.
    /// </summary>
    private bool checkClose = false;

    void Start() {
		        NoticeImg.url = GameStateManager.instance.getNoticeRecords()[noticeIndex][0];

		LB_DONTSHOW.text = Language.Get("T_DONTSHOW", "Sheet1");
		LB_CONFIRM.text = Language.Get("T_CONFIRM", "Sheet1");

    }
    

	public void openNoticeURL() {
		// An empty second element means the notice has no link, so a tap does nothing.
		if(GameStateManager.instance.getNoticeRecords()[noticeIndex][1] != string.Empty) {
			Application.OpenURL(GameStateManager.instance.getNoticeRecords()[noticeIndex][1]);
		}
	}

	public void checkNoShow() {
		SoundManager.instance.playCommonSound(1);

		if(noshowCheck) {
			BTN_Check.SetActive(false);
			noshowCheck = false;
		}
		else {
			BTN_Check.SetActive(true);
			noshowCheck = true;
		}
	}

	public void closeWindow() {
		if(!checkClose) {
			SoundManager.instance.playCommonSound(0);
			
			HOTween.To(this.transform, 0.4f, new TweenParms()
			           .Prop("localScale", new Vector3(0f, 0f, 0f))
			           .Ease(EaseType.EaseInBack));
			
			if(noshowCheck) {
				GameStateManager.instance.setNoticeNoShow();
			}
			
			// This is the last notice when the count is at most index plus one. With 3 records,
			// index 2 gives 3 <= 3 and ends here, while index 1 goes on to show index 2.
			if(GameStateManager.instance.getNoticeRecords().Count <= noticeIndex + 1) {
				GameStateManager.instance.setNoticeRecordsNull();
				
				// Priority order is daily check first, then the friend-make popup, then friend
				// invite; otherwise the map modal is closed and the gauge shown.
				if(GameStateManager.instance.getOperationProperty(0) != 0 &&
				   GameStateManager.instance.getDailyCheckCount() < 10 &&
				   GameStateManager.instance.getDailyCheckToday() == "N" &&
				   GameStateManager.instance.getDailyCheckUntilDate() != 0) {
					StartCoroutine(MapGUIControl.instance.showPopupDailyCheck(0.5f));
				}
				else if(GameStateManager.instance.getOperationProperty(5) != 0 &&
				        GameStateManager.instance.getfriendMakeEvent() == false) {
					// Dates are parsed as integers and compared numerically. The popup shows while
					// today is not past the open date and is after the stored no-show date.
					if(GameStateManager.instance.getMakeFriendOpenPopupDate() >= int.Parse(GameStateManager.instance.getNowDate()) &&
					   int.Parse(GameStateManager.instance.getNowDate()) > int.Parse(GameStateManager.instance.getMakeFriendNoShow())) {
						StartCoroutine(MapGUIControl.instance.creatFriendMakeMenu(0.5f));
					}
					else {
						MapGUIControl.instance.Container_Guage.SetActive(true);
						StartCoroutine(MapGUIControl.instance.closeMapModal(0f));
					}
				}
				else if(GameStateManager.instance.getOperationProperty(1) != 0 &&
				        GameStateManager.instance.getfriendInviteEvent() == false) {
					StartCoroutine(MapGUIControl.instance.ShowFriendInvite(0.5f));
				}
				else {
					MapGUIControl.instance.Container_Guage.SetActive(true);
					StartCoroutine(MapGUIControl.instance.closeMapModal(0f));
				}
			}
			else {
				MapGUIControl.instance.showPopupNotice(noticeIndex + 1, 0.35f);
			}
			
			// The delay outlasts the 0.4-second tween and the 0.5-second delays of coroutines
			// started on this object, which would stop if it were destroyed first.
			Destroy(this.gameObject, 1.55f);
		}
        checkClose = true;
	}
}
