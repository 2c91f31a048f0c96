/*
 * Fades this object's sprite from opaque to transparent with a linear iTween that calls setAlpha
 * each step. The color is reset to white, which drops any tint.
 */
using UnityEngine;

public class tk2dFadeOut : MonoBehaviour {

    tk2dSprite sprite;

	void Start () {
        sprite = gameObject.GetComponent<tk2dSprite>();
	}
    public void spriteFadeOut(float time = 2f)
    {
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 1f, "to", 0f, "time", time, "easetype", "linear", "onupdate", "setAlpha"));
    }
    void setAlpha(float newAlpha)
    {
        sprite.color = new Color(1f, 1f, 1f, newAlpha);
    }
}
