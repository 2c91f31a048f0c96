/*
 * Counts down a building's construction time each frame and shows it as hh:mm:ss with a circular
 * progress bar. At zero it asks LandmarkManager to switch in the building for BuildingID and
 * Grade. Duration and DurationOrigin must be set before the first Update, and upgradeFinish stops
 * all further work once the switch is made.
 */
using System;
using UnityEngine;

public class ConstructionManager : MonoBehaviour
{
	public tk2dTextMesh LB_TimeRemain;
	public GameObject TimerGauge;
	public GameObject UI_Hammer;

	public GameObject UI_Progress;

	internal String BuildingID;
	internal int Grade;
	internal int Duration;
	internal int DurationOrigin;
	internal int remainedTime;

	private float timeNow;
	private float resetTime;

	private bool upgradeFinish= false;

	void Start() {
		resetTime = Time.realtimeSinceStartup;
		//Hammer Shake
		iTween.RotateBy (UI_Hammer, iTween.Hash ("z", 0.25f, "time", 0.8f, "delay", 0.4f, "easetype", iTween.EaseType.easeOutBounce, "looptype", iTween.LoopType.loop));
	}
	
	// Update is called once per frame
	void Update ()
	{
		
		if (! upgradeFinish){
			timeNow = Time.realtimeSinceStartup;
		
			// The two times are truncated separately: Duration 100, resetTime 10.7 and now 45.2
			// give 100 - 45 + 10 = 65.
			remainedTime = this.Duration - (int)timeNow + (int)resetTime;

			if(remainedTime <= 0){
				LB_TimeRemain.text = "00:00:00";
				float key = this.gameObject.GetComponent<SnappingObjects>().LM_Key;
				
				// During the tutorial upgradeFinish stays false, so this check repeats every frame
				// and the switch happens once the tutorial flag clears.
				if( PlanetGUIControl.instance.isTutorial ){
					LB_TimeRemain.text = "Tutorial..";
				}else{
					LandmarkManager.instance.switchBuildingByID(BuildingID, Grade, key, this.transform.position, this.gameObject);
					upgradeFinish = true;
				}
			}else{
				LB_TimeRemain.text = FormatSeconds(remainedTime);
			
				UI_Progress.GetComponent<UICircularProgress>().setProgress(1 - ((float)remainedTime / (float)DurationOrigin));
			}
		}
		
	}

	private string FormatSeconds(int timeLimit) {
		// 3725 formats as 01:02:05.
		int hours = timeLimit/3600;
		int minutes = (timeLimit % 3600) / 60 ;
		int seconds = timeLimit % 60;
		
		// Hours are not wrapped, so 90000 seconds gives 25:00:00.
		return string.Format("{0:00}:{1:00}:{2:00}", hours, minutes, seconds);
	}
	
}
