/*
 * Shows the night layer at start when the planet background time is 3. After that, every 5 seconds
 * it shows the layer for times 2 and 3 and hides it otherwise.
 */
using UnityEngine;

public class middleBGManager : MonoBehaviour
{
    public GameObject nightContainer;

	void Start ()
    {
        if(GameStateManager.instance.getPlanetBGCurrentTime() == 3)
        {
            nightContainer.SetActive(true);
        }
        InvokeRepeating("checkPlanetBGSky", 5.0f, 5.0f);
    }

    void checkPlanetBGSky()
    {
        if(GameStateManager.instance.getPlanetBGCurrentTime() == 2 || GameStateManager.instance.getPlanetBGCurrentTime() == 3)
        {
            nightContainer.SetActive(true);
        }
        else
        {
            nightContainer.SetActive(false);
        }
    }
}
