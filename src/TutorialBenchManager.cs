using UnityEngine;

/// <summary>
/// The bench of the planet tutorial (DC_001_01A). Its upgrade button, shown by the tutorial, lets
/// the tutorial go on.
/// </summary>
public class TutorialBenchManager : MonoBehaviour
{
	public GameObject BTN_Upgrade;
	
	/// <summary>
	/// Tap on BTN_Upgrade. It only counts at the tutorial step that showed the button.
	/// </summary>
	public void upgradeBench()
	{
		TutorialPlanetController tutorial = GameObject.Find("Tutorial_Planet").GetComponent<TutorialPlanetController>();
		if(tutorial.Tut_Step != 14)
			return;
		
		SoundManager.instance.playCommonSound(0);
		
		BTN_Upgrade.SetActive(false);
		Destroy(tutorial.Temp_Object);
		iTween.PunchScale(gameObject, iTween.Hash("time", 0.7f, "amount", new Vector3(0.15f, 0.15f, 0f)));
		
		StartCoroutine(tutorial.startGuageTutorial27());
	}
}
