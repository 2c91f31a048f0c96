/*
 * Handles a click on the sector-add post. Only on the own planet, and only with no sector-add
 * popup or popup container open, it plays a sound, bounces the post's scale and starts the popup
 * coroutine.
 */
using UnityEngine;
using Holoville.HOTween;

public class SectorAddPostManager : MonoBehaviour
{
    void OnMouseDown()
    {
        if(PlanetGUIControl.instance.isMyPlanet && GameObject.Find("PopUp_PlanetSectorAdd") == null && !PlanetGUIControl.instance.popUpContainerOpen)
        {
            SoundManager.instance.playCommonSound(0);

            if(!HOTween.IsTweening(transform))
            {
                HOTween.From(transform, 1.2f, new TweenParms().Prop("localScale", new Vector3(0.9f,0.9f,0.9f)).Ease(EaseType.EaseOutElastic));
            }

            StartCoroutine(PlanetGUIControl.instance.showPlanetSectorAdd());
        }
    }
}
