/*
 * Forwards this trigger collider's enter, stay and exit events to a SnappingObjects instance,
 * keeping its overlap count and intersect flag up to date. SetSnappingScript must be called before
 * any trigger fires.
 */
using UnityEngine;

public class IntersectionTriggerPolar : MonoBehaviour {

    SnappingObjects snappingScript;

    public void SetSnappingScript(SnappingObjects script)
    {
        snappingScript = script;
    }

    void OnTriggerEnter(Collider other)
    {
        // triggerCount tracks how many colliders currently overlap, so one exit does not cancel
        // another overlap that is still active.
        snappingScript.triggerCount++;
        snappingScript.triggerStaying = true;
        snappingScript.SetIntersecting(true);
    }

    void OnTriggerStay(Collider other)
    {
        snappingScript.triggerStaying = true;
        snappingScript.SetIntersecting(true);
        // If an object is still overlapping after the mouse is released, it is sent back to its
        // original position.
        if (!snappingScript.mouseBeingDown)
        {
            snappingScript.retunOriginalPosition();
        }
    }

    void OnTriggerExit(Collider other)
    {
        snappingScript.triggerCount--;
        snappingScript.triggerStaying = false;
        snappingScript.SetIntersecting(false);
    }
}
