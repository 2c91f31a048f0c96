/*
 * Mirrors the cash gauge for coins. updateGuageCoin polls GameStateManager every second after a
 * two-second start delay. A change is animated by an iTween count from the previous value to the
 * new one. When nothing has changed, the current value is written directly.
 */
using UnityEngine;
public class GuageCoinManager : MonoBehaviour {
	public static GuageCoinManager  instance;
	public UILabel Guage_Coin;
	private int preCoin ;
	
	void Awake()
	{
		instance = this;
	}
	
	// Use this for initialization
	void Start () {
		preCoin = GameStateManager.instance.getCoin ();
		updateGuageCoin();
		InvokeRepeating("updateGuageCoin", 2f, 1f);
	}
	
	public void updateGuageCoin()
	{
		if (preCoin != GameStateManager.instance.getCoin())
		{
			increaseGaugeCount(preCoin, GameStateManager.instance.getCoin());
			// preCoin is updated right after the tween starts, so the next poll only animates
			// again if the coin count changes once more.
			preCoin = GameStateManager.instance.getCoin();
		}else{
			Guage_Coin.text = GameStateManager.instance.getCoin().ToString("N0");
		} // end else
	}
	
	void increaseGaugeCount(float fromAmount, float fillAmount)
	{
		iTween.ValueTo(gameObject,iTween.Hash("from", fromAmount, "to", fillAmount,  "time", 0.3f, "easetype",iTween.EaseType.easeOutSine, "onupdate", "setCountIncrease"));
	}
	
	void setCountIncrease(float newNumber)
	{
		Guage_Coin.text = ((int)newNumber).ToString("N0"); 
	}
}
