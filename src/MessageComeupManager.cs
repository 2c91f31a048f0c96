using UnityEngine;

/// <summary>
/// Unread message badge on the message icon of the map and the planet.
/// </summary>
public class MessageComeupManager : MonoBehaviour
{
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
