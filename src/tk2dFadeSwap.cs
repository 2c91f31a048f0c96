/*
 * Crossfades this object's sprite and spriteOther without end. Start launches two iTween loops,
 * one fading this sprite out while the other fades spriteOther in. Each leg's oncomplete starts
 * the reverse leg.
 */
using UnityEngine;

public class tk2dFadeSwap : MonoBehaviour {

    tk2dSprite sprite;
    public tk2dSprite spriteOther;

    public float delay = 2f;
    public float transitionTime = 2f;


    void Start()
    {
        sprite = gameObject.GetComponent<tk2dSprite>();
        spriteFadeOutSelf();
        spriteFadeInOther();
    }
    public void spriteFadeOutSelf()
    {
        // Each leg waits delay and then runs for transitionTime, so with the defaults a full
        // out-and-in cycle takes 8 seconds.
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 1f, "to", 0f, "time", transitionTime, "easetype", "linear", "onupdate", "setAlpha", "delay", delay, "oncompletetarget", gameObject, "oncomplete", "spriteFadeInSelf"));
    }

    public void spriteFadeInSelf()
    {
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", transitionTime, "easetype", "linear", "onupdate", "setAlpha", "delay", delay, "oncompletetarget", gameObject, "oncomplete", "spriteFadeOutSelf"));
    }
    public void spriteFadeOutOther()
    {
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 1f, "to", 0f, "time", transitionTime, "easetype", "linear", "onupdate", "setAlpha2", "delay", delay, "oncompletetarget", gameObject, "oncomplete", "spriteFadeInOther"));
    }

    public void spriteFadeInOther()
    {
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", transitionTime, "easetype", "linear", "onupdate", "setAlpha2", "delay", delay, "oncompletetarget", gameObject, "oncomplete", "spriteFadeOutOther"));
    }


    void setAlpha(float newAlpha)
    {
        sprite.color = new Color(1f, 1f, 1f, newAlpha);
    }
    void setAlpha2(float newAlpha)
    {
        spriteOther.color = new Color(1f, 1f, 1f, newAlpha);
    }
}
