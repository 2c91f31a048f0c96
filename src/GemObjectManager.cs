/*
 * Handles the click on a spawned gem. It plays a sound, spawns the pickup effect, credits the
 * gem's value through GemGenerateManager, shrinks the gem, and shows a floating "+value" label.
 * After the label has run, the object is destroyed. The BoxCollider is disabled straight away, so
 * a second click cannot collect the same gem twice.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class GemObjectManager : MonoBehaviour {

    /// <summary>
    /// These, together with GemLevel, index AppConfig.gemTypeVal, so they must stay within that
    /// table's bounds.
    /// </summary>
    public int GemType;
    public int GemLevel;
    public Transform gemTransform;
    public GameObject UI_Gem;

    public tk2dTextMesh gemCount;

    void OnMouseDown()
    {
        SoundManager.instance.playPlanetSound(7);

        GameObject go = (GameObject)Instantiate(GemGenerateManager.instance.gemGetEffect);
        go.transform.position = transform.position;
        go.transform.eulerAngles = transform.eulerAngles;

        gameObject.GetComponent<BoxCollider>().enabled = false;

        GemGenerateManager.instance.updateGemCount(GemType, GemLevel);

        HOTween.To(gemTransform, 0.3f, new TweenParms().Prop("localScale", new Vector3(0f,0f,0f))
            .Ease(EaseType.EaseInBack));
        
        PlanetGUIControl.instance.updateMemberGem(GemType, GemLevel);

        // Shows the label 0.1 seconds later, while the shrink tween is running.
        Invoke("showGemCount", 0.1f);
    }

    private void showGemCount() {
        UI_Gem.SetActive(true);
        int gemValue = AppConfig.gemTypeVal[GemType, GemLevel];
        gemCount.text = "+" + gemValue.ToString();

        // The label slides in local space to this point over 0.3 seconds.
        Vector3 endPos = new Vector3 (2f, 0.45f, 0f);
        HOTween.To (UI_Gem.transform, 0.3f, 
            new TweenParms ().Prop ("localPosition", endPos)
            .Ease (EaseType.EaseOutCirc));

        StartCoroutine (destroyGem ());
    }

    /// <summary>
    /// Hides the label after 0.45 seconds, once its 0.3 second slide has finished, and removes the
    /// gem object 2 seconds after that.
    /// </summary>
    IEnumerator destroyGem() {
        yield return new WaitForSeconds(0.45f);
        UI_Gem.SetActive(false);
        Destroy(gameObject, 2f);
    }
}
