/*
 * Sets the alarm label to the turn text when the quest type is 1 and to the time text otherwise,
 * and pops the bubble to full scale on request.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class CharacterAlarmManager : MonoBehaviour {

	public GameObject UI_Bubble;
	
	public UILabel LB_Desc;
	void Start () {
		if(LevelStructure.instance.questType == 1)
			LB_Desc.text = Language.Get("PUZZLE_ALARM_TURN","Sheet1");
		else
			LB_Desc.text = Language.Get("PUZZLE_ALARM_TIME","Sheet1");
	}
	
	public void showBubbleText()
	{
		HOTween.To(UI_Bubble.transform,0.5f,new TweenParms().Prop("localScale", Vector3.one,false)	
				          .Ease(GameManager.instance.customEaseOutBack));
	}
}
