/*
 * Fills the shuffle popup's title and description labels with localized Sheet1 text on start.
 */
using UnityEngine;
using Holoville.HOTween;

public class PopUpShuffle : MonoBehaviour
{
	public UILabel	LB_Title;
	public UILabel	LB_Desc;
	
	void Start ()
	{
		LB_Title.text		= Language.Get ("P_SHUFFLE","Sheet1");
		LB_Desc.text		= Language.Get ("P_SHUFFLE2","Sheet1");
	}
}
