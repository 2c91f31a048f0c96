/*
 * Watches a landmark's side trigger and adjusts that landmark's bonus as neighbouring objects
 * enter or leave. A neighbour whose parent name starts with DC, ST or SP adds its LM_VisitCapacity
 * to the landmark's LM_IncreaseRate on enter and takes it away on exit. After each change the coin
 * and mileage rewards are recomputed. On the player's own planet they are then handed to
 * LandmarkManager to show the mileage button. SetSnappingScript must be called before any trigger
 * event, since both handlers read the landmark's SnappingObjects.
 */
using UnityEngine;
using Holoville.HOTween;
using UnityEngine.SceneManagement;


public class sideCheckController : MonoBehaviour {

    private SnappingObjects snappingScript;
    int REWARD_COIN;
    int REWARD_MILEAGE;

    public void SetSnappingScript(SnappingObjects script)
    {
        snappingScript = script;
    }
    void OnTriggerEnter(Collider other)
    {
        if(other.transform.parent.gameObject.name.Substring(0,2)=="DC" ||
            other.transform.parent.gameObject.name.Substring(0,2)=="ST" ||
            other.transform.parent.gameObject.name.Substring(0,2)=="SP")
        {
            snappingScript.LM_IncreaseRate += other.transform.parent.gameObject.GetComponent<SnappingObjects>().LM_VisitCapacity;
        }
        
        int REWARD_MILEAGE_PLUS = 0;
        float PERCENT = 1.0f;
        int VISIT_CAPACITY = snappingScript.LM_VisitCapacity;
        if (snappingScript.LM_Upgrade >= 1){
            PERCENT = 1.2f;
            REWARD_MILEAGE_PLUS = 20;
        }
        if (snappingScript.LM_IncreaseRate > 0){
            // IncreaseRate acts as a percentage with integer division. A capacity of 50 and a rate
            // of 30 gives 50 + 1500/100 = 65.
            VISIT_CAPACITY = VISIT_CAPACITY + ((VISIT_CAPACITY * snappingScript.LM_IncreaseRate) / 100);
        }
        // With LM_Upgrade at least 1, a capacity of 65 gives (int)(65 * 1.2) = 78 coins. Mileage
        // uses only the base capacity, so 50 gives (50 + 20) / 10 = 7.
        REWARD_COIN = (int)(VISIT_CAPACITY * PERCENT);
        REWARD_MILEAGE = (snappingScript.LM_VisitCapacity+REWARD_MILEAGE_PLUS)/10;
        
        if (LandmarkManager.instance.isMyPlanet)
        {
            if(!snappingScript.isCheckMileageBTN && snappingScript.LM_Upgrade_State == 0)
            {
                // On enter, the button is only requested for objects whose name starts with LM.
                // The exit handler below requests it without this name test.
                if(snappingScript.gameObject.name.Substring(0,2)=="LM")
                {
                    LandmarkManager.instance.getMileageInfoAndShowButton((int)snappingScript.LM_Key,VISIT_CAPACITY,snappingScript.LM_VisitTimeDiff,REWARD_COIN,REWARD_MILEAGE,snappingScript.gameObject);
                }
            }
            // While the landmark's own edit panel is open, the mileage button is hidden.
            if (snappingScript.LM_EditPanelOpenSelf)
            {
                if (snappingScript.mileageBTN != null)
                {
                    snappingScript.mileageBTN.SetActive(false);
                }
            }
        }
    }
    
    void OnTriggerStay(Collider other)
    {
    }

    void OnTriggerExit(Collider other)
    {
        if(other.transform.parent.gameObject.name.Substring(0,2)=="DC" ||
            other.transform.parent.gameObject.name.Substring(0,2)=="ST" ||
            other.transform.parent.gameObject.name.Substring(0,2)=="SP")
        {
            // Subtracts the same amount that was added on enter, so the rate goes back to its
            // earlier value once the neighbour leaves.
            snappingScript.LM_IncreaseRate -= other.transform.parent.gameObject.GetComponent<SnappingObjects>().LM_VisitCapacity;
        }

        int REWARD_MILEAGE_PLUS = 0;
        float PERCENT = 1.0f;
        int VISIT_CAPACITY = snappingScript.LM_VisitCapacity;
        if (snappingScript.LM_Upgrade >= 1){
            PERCENT = 1.2f;
            REWARD_MILEAGE_PLUS = 20;
        }
        if (snappingScript.LM_IncreaseRate > 0){
            VISIT_CAPACITY = VISIT_CAPACITY + ((VISIT_CAPACITY * snappingScript.LM_IncreaseRate) / 100);
        }
        
        REWARD_COIN = (int)(VISIT_CAPACITY * PERCENT);
        REWARD_MILEAGE = (snappingScript.LM_VisitCapacity+REWARD_MILEAGE_PLUS)/10;
        
        if (LandmarkManager.instance.isMyPlanet)
        {
            if(!snappingScript.isCheckMileageBTN && snappingScript.LM_Upgrade_State == 0)
            {
                LandmarkManager.instance.getMileageInfoAndShowButton((int)snappingScript.LM_Key,VISIT_CAPACITY,snappingScript.LM_VisitTimeDiff,REWARD_COIN,REWARD_MILEAGE,snappingScript.gameObject);
            }
            if (snappingScript.LM_EditPanelOpenSelf)
            {
                if (snappingScript.mileageBTN != null)
                {
                    snappingScript.mileageBTN.SetActive(false);
                }
            }
        }
    }
}
