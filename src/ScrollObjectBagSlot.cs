/*
 * A bag grid slot that shows its item sprite, named by LM_ID, and forwards taps to the bag popup;
 * an LM_Key of -1 marks an empty slot.
 */
using UnityEngine;

public class ScrollObjectBagSlot : MonoBehaviour {

	public UISprite ObjectUI;
	
	internal string LM_ID = string.Empty;	
	internal int	LM_Key;
	internal int	LM_UPGRADE;

	void Start () {
	}

	public void setSlotView()
	{
		if(LM_Key == -1)
		{
			ObjectUI.gameObject.SetActive(false);
		}
		else
		{
			ObjectUI.spriteName = LM_ID;
		}
	}
	
	public void showDetailView()
	{
		if(LM_Key == -1)
		{
			GameObject.Find("Container_Bag").GetComponent<PopUpBagController>().showNullView();
		}
		else
		{
			GameObject.Find("Container_Bag").GetComponent<PopUpBagController>().showDetailView(LM_Key, LM_ID, LM_UPGRADE);
		}
	}
}
