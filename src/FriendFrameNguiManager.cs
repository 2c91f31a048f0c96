/*
 * Toggles one or two duplicate friend frames between a tucked and a fanned-out position each time
 * showhideFrame is called, playing map sound 8.
 */
using UnityEngine;
using Holoville.HOTween;

public class FriendFrameNguiManager : MonoBehaviour
{
	public WWWUITextureF friendProfileImgN;
	public GameObject[] dupFrames;
	
	/// <summary>
	/// False initially, so the first call fans the frames out.
	/// </summary>
	private bool slideOpen;
	
	public void showhideFrame()
	{
		// With no frames nothing moves and no sound plays; the second frame is optional and
		// skipped when missing or null.
		if(dupFrames.Length > 0)
		{
			if(slideOpen)
			{
				slideOpen = false;
				
				// Closed positions are x = 15 and 40, open positions x = 105 and 220, all at y =
				// -225.
				HOTween.To(this.dupFrames[0].transform, 0.2f, new TweenParms().Prop("localPosition", new Vector3(15, -225, 0)).Ease(EaseType.EaseInBack));
				if(this.dupFrames.Length > 1 && this.dupFrames[1] != null)
				{
					HOTween.To(this.dupFrames[1].transform, 0.2f, new TweenParms().Prop("localPosition", new Vector3(40, -225, 0)).Ease(EaseType.EaseInBack));
				}
			}
			else
			{
				slideOpen = true;
				
				HOTween.To(this.dupFrames[0].transform, 0.2f, new TweenParms().Prop("localPosition", new Vector3(105, -225, 0)).Ease(EaseType.EaseOutBack));
				if(this.dupFrames.Length > 1 && this.dupFrames[1] != null)
				{
					HOTween.To(this.dupFrames[1].transform, 0.2f, new TweenParms().Prop("localPosition", new Vector3(220, -225, 0)).Ease(EaseType.EaseOutBack));
				}
			}
			
			SoundManager.instance.playMapSound(8);
		}
	}
}
