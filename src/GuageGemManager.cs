/*
 * Drives two labels from GameStateManager. The gem label is polled every second and animated with
 * an iTween count whenever the gem value changes. The casino free-chip label is set as plain text
 * without animation.
 */
using UnityEngine;
public class GuageGemManager : MonoBehaviour {
	public static GuageGemManager instance;
	public UILabel Guage_Gem, Guage_Chip;
	private int preGem ;
    private int preChip;
	
	void Awake()
	{
		instance = this;
	}
	
	// Use this for initialization
	void Start () {
        // Uses plain ToString, unlike the gem label's N0 format, so chip counts show without digit
        // grouping.
        Guage_Chip.text = GameStateManager.instance.getCasinoFreeChip().ToString();
        preGem = GameStateManager.instance.getGem ();
        preChip = GameStateManager.instance.getCasinoFreeChip();
		updateGuageGem();
		InvokeRepeating("updateGuageGem", 2f, 1f);
	}
	
	public void updateGuageGem()
	{
		if (preGem != GameStateManager.instance.getGem())
		{
			increaseGaugeCount(preGem, GameStateManager.instance.getGem());
			preGem = GameStateManager.instance.getGem();
		}else{
			Guage_Gem.text = GameStateManager.instance.getGem().ToString("N0");
        } // end else

        // preChip is only assigned in Start. This test therefore compares against the chip count
        // read at startup, and the label is rewritten on every poll once the count differs from
        // that value.
        if (preChip != GameStateManager.instance.getCasinoFreeChip())
        {
            Guage_Chip.text = GameStateManager.instance.getCasinoFreeChip().ToString();
        } // end preChip if
	}
	
	void increaseGaugeCount(float fromAmount, float fillAmount)
	{
		iTween.ValueTo(gameObject,iTween.Hash("from", fromAmount, "to", fillAmount,  "time", 0.3f, "easetype",iTween.EaseType.easeOutSine, "onupdate", "setCountIncrease"));
	}
	
	void setCountIncrease(float newNumber)
	{
		// Only the gem label is driven by the tween. The chip label never animates.
		Guage_Gem.text = ((int)newNumber).ToString("N0"); 
	}
}
