/*
 * Shows the pending message count on a label and hides its badge background when the count is zero
 * or below.
 */
using UnityEngine;

public class BonusQuestManager : MonoBehaviour
{
	// Message count
	public GameObject UI_BGCount;
	public UILabel LB_Count;
	
	public void resetCount()
	{
		LB_Count.text = GameStateManager.instance.getMessageCount().ToString();
		
		if(GameStateManager.instance.getMessageCount() <= 0)
		{
			this.UI_BGCount.SetActive(false);
		}
		else
		{
			this.UI_BGCount.SetActive(true);
		}
	}
}
