/*
 * Floats a sprite up one local unit while fading it out, then destroys the object. If assignSprite
 * is set, it is faded instead of this object's own sprite.
 */
using UnityEngine;

public class tk2dFadeOutDestroy : MonoBehaviour {

    tk2dSprite sprite;
    public tk2dSprite assignSprite;

	void Start () {
        if (assignSprite != null)
        {
            sprite = assignSprite;
        }
        else
        {
            sprite = gameObject.GetComponent<tk2dSprite>();
        }
	}


    public void spriteMoveFadeOut(float time = 2f)
    {
        iTween.MoveBy(gameObject, iTween.Hash("time", time, "y", 1f, "islocal", true, "easetype", "linear"));
        // The fade starts 0.2 seconds late and lasts time - 0.1. With time 2 it runs from 0.2 to
        // 2.1 seconds, ending just after the move.
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 1f, "to", 0f, "time", (time - 0.1f), "easetype", "linear", "onupdate", "setAlpha", "oncompletetarget", gameObject, "oncomplete", "destroyMe", "delay", 0.2f));
    }

    void setAlpha(float newAlpha)
    {
        sprite.color = new Color(1f, 1f, 1f, newAlpha);
    }
    void destroyMe()
    {
        Destroy(gameObject);
    }
}
