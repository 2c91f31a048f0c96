/*
 * Toggles horizontal flipping of the tk2dSprite on this object each time FlipSprite is called.
 */
using UnityEngine;

public class tk2dSpriteFlip : MonoBehaviour {

    public void FlipSprite()
    {
        tk2dSprite flipTarget = gameObject.GetComponent<tk2dSprite>();

        if (flipTarget.FlipX)
        {
            flipTarget.FlipX = false;
        }
        else
        {
            flipTarget.FlipX = true;
        }
    }
}
