/*
 * Keeps a cash label in step with GameStateManager's cash. updateGuageCash runs at Start and then
 * every second after a two-second delay. When the cash differs from the last value seen, iTween
 * counts the label from the old value to the new one over 0.3 seconds; otherwise the exact value
 * is written.
 */
using UnityEngine;
public class GuageCashManager : MonoBehaviour {
	public static GuageCashManager  instance;
	public UILabel Guage_Cash;
	private int preCash ;

	void Awake()
	{
		instance = this;
	}
	
	// Use this for initialization
	void Start () {
		preCash = GameStateManager.instance.getCash ();
		updateGuageCash();
		InvokeRepeating("updateGuageCash", 2f, 1f);
	}

    public void updateGuageCash()
    {
        if (preCash != GameStateManager.instance.getCash())
        {
            increaseGaugeCount(preCash, GameStateManager.instance.getCash());
            preCash = GameStateManager.instance.getCash();
        } else
        {
            Guage_Cash.text = GameStateManager.instance.getCash().ToString("N0");
		} 
    }

	void increaseGaugeCount(float fromAmount, float fillAmount)
	{
		iTween.ValueTo(gameObject,iTween.Hash("from", fromAmount, "to", fillAmount,  "time", 0.3f, "easetype",iTween.EaseType.easeOutSine, "onupdate", "setCountIncrease"));
	}

	void setCountIncrease(float newNumber)
	{
		// The cast truncates the tweened float, so 1234.9 shows as "1,234". The next unchanged
		// poll writes the exact value.
		Guage_Cash.text = ((int)newNumber).ToString("N0"); 
	}
}
