/*
 * Handles the help button on a friend's landmark. It bounces the landmark, spawns a coin effect
 * next to it, grants 50 mileage, notifies the GUI, plays a sound, and then hides and removes the
 * button.
 */
using UnityEngine;
using Holoville.HOTween;

public class HelpButtonManager : MonoBehaviour {

    public int SELECTED_LM_KEY;

    public void helpFriendLandmark() {
        // Under one named landmark the bounce goes to a separately found body object rather than
        // the button's parent. If no object has that name, GameObject.Find returns null.
        if(gameObject.transform.parent.gameObject.name ==  "LM_006_03B") {
            HOTween.From(GameObject.Find("LodonEyeBody").transform, 0.5f, new TweenParms().Prop("localScale", new Vector3(0.9f, 0.9f, 1f)).Ease(EaseType.EaseOutBack));
        }
        else {
            HOTween.From(gameObject.transform.parent.transform , 0.5f, new TweenParms().Prop("localScale", new Vector3(0.9f, 0.9f, 1f)).Ease(EaseType.EaseOutBack));
        }
     
        // The effect is made a child of the landmark and offset 1.5 units along local X from the
        // button's position.
        GameObject go = (GameObject)Instantiate(LandmarkManager.instance.MileageCoinEffect, transform.position, Quaternion.identity);
        go.transform.parent = gameObject.transform.parent.transform;
        go.transform.localPosition -= new Vector3 (1.5f, 0f, 0f);
        go.transform.localEulerAngles = new Vector3(0f, 90f, 0f);

        LandmarkManager.instance.showMileagePoint(50, transform.position, transform, true);
        PlanetGUIControl.instance.helpFriendLandmark();
        
        SoundManager.instance.playPlanetSound(0);
        
        try
        {
            // The button hides at once but is destroyed 1.5 seconds later. Unity exceptions here
            // are only printed, so the reward above has already been given either way.
            gameObject.SetActive(false);
            Destroy(gameObject, 1.5f);
        }
        catch(UnityException e)
        {
            print("[helpFriendLandmark1:" + e.Message);
        }
        catch(MissingReferenceException e)
        {
            print("[helpFriendLandmark2:" + e.Message);
        }
    }
}
