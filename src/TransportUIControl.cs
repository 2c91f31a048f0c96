/*
 * Controls the bubble over a vehicle that reveals a randomly chosen mission target when it is
 * shown. showMission starts showMissionAni, which acts only while MissionState is 0, so a repeat
 * call does nothing. It copies the new state to the vehicle's TransportBehavior and records the
 * vehicle and target in TransportManager.instance. MissionType 1 picks a passenger character from
 * the stage data, and type 2 picks a landmark. Both shrink UI_Question, whose tween calls
 * hideQuestion when it finishes, then grow the matching UI_Object. vehicleObject must be set
 * before showMission is called.
 */
using UnityEngine;
using Holoville.HOTween;
using SimpleJSON;
using System.Collections.Generic;

public class TransportUIControl : MonoBehaviour {
	
	public GameObject UI_Activate;
	
	public GameObject UI_Question;
	public GameObject UI_Check;
	
	public GameObject[] UI_Object;
	
	/// <summary>
	/// 1 picks a character and 2 picks a landmark; any other value only advances MissionState.
	/// </summary>
	public int MissionType = 1;
	
	internal int MissionState;
	internal GameObject vehicleObject;
	
	private int myPuzzleLevel = 0;
	
	void Start(){
		myPuzzleLevel = GameStateManager.instance.getMyPuzzleLevel ();
		
		MissionState = 0;
	}
	

	
	public void showMission(){
		StartCoroutine(showMissionAni());
	}
	
	public System.Collections.IEnumerator showMissionAni(){
	
		if(MissionState == 0){
			SoundManager.instance.playCommonSound(4);
			// Set before the first yield, so a second call during the animation is already
			// blocked.
			MissionState = 1;
			int objectIndex = 0;
			string LM_ID = string.Empty;
			
			vehicleObject.GetComponent<TransportBehavior>().MissionState = MissionState;
			if(MissionType == 1){
				TransportManager.instance.missionVehicleCharIndex = vehicleObject.GetComponent<TransportBehavior>().vehicleIndex;
				
				
				TextAsset CharacterText      = (TextAsset)Resources.Load("GameInfo/PlanetInfoByStage", typeof(TextAsset));
				JSONNode NData = JSONNode.Parse(CharacterText.text);

				// The character count is element 2 of the stage entry in PlanetInfoByStage, keyed
				// by the puzzle level as text.
				int characterCount = NData[myPuzzleLevel.ToString()][2].AsInt;
				int characterIndex = UnityEngine.Random.Range(0 , characterCount);
				
				// Avoids repeating the last pick; with count 4, previous 3 and a roll of 3, the
				// result becomes 0. With a count of 1 the pick is always 0, so it repeats.
				if(characterIndex == TransportManager.instance.missionCharPreIndex) characterIndex = (characterIndex + 1) % characterCount;
				
				objectIndex = characterIndex;
				
				// Vehicles 4 and 5 use the "ch-" sprite set and the others use "pa-", both
				// suffixed with the character index.
				if(vehicleObject.GetComponent<TransportBehavior>().vehicleIndex == 4 ||
					vehicleObject.GetComponent<TransportBehavior>().vehicleIndex == 5)
				{
					vehicleObject.GetComponent<TransportBehavior>().passengerFace.GetComponent<tk2dSprite>().SetSprite("ch-" + characterIndex);
				}else{
					vehicleObject.GetComponent<TransportBehavior>().passengerFace.GetComponent<tk2dSprite>().SetSprite("pa-" + characterIndex);
				}
				TransportManager.instance.missionCharIndex = objectIndex;
				TransportManager.instance.missionCharPreIndex = objectIndex;
				
				
				HOTween.To(UI_Question.transform, 0.15f, new TweenParms().Prop("localScale", new Vector3(0f, 0f, 0f)).Ease(EaseType.EaseInBack).OnComplete(hideQuestion));
				
				UI_Object[characterIndex].transform.localScale = Vector3.zero;
				UI_Object[characterIndex].SetActive(true);
				// Waits until the 0.15 s shrink is almost done before the object grows over 0.23
				// s; the scale is then set to exactly one after the tween.
				yield return new WaitForSeconds(0.14f);
				HOTween.To(UI_Object[characterIndex].transform, 0.23f,  new TweenParms().Prop("localScale", new Vector3(1f, 1f, 1f)).Ease(EaseType.EaseOutBack));	
				yield return new WaitForSeconds(0.24f);
				UI_Object[characterIndex].transform.localScale = Vector3.one;
			}else if(MissionType == 2){
				TransportManager.instance.missionVehicleLMIndex = vehicleObject.GetComponent<TransportBehavior>().vehicleIndex;
				
				int LMCount = LandmarkManager.instance.landmarkObjectList.Count;
				int LMIndex = UnityEngine.Random.Range(0 , LMCount);
				
				if(LMIndex == TransportManager.instance.missionPreLMIndex) LMIndex = (LMIndex + 1) % LMCount;
				LM_ID = LandmarkManager.instance.landmarkObjectList[LMIndex];
				// Builds the UI index from the landmark ID, using the three characters at offset 3
				// and the two at offset 7 as 1-based numbers, four per group. For example, parts
				// that parse to 2 and 3 give (2-1)*4 + (3-1) = 6, and UI_Object must hold an entry
				// for every index this can produce.
				objectIndex = (int.Parse(LM_ID.Substring( 3 , 3)) - 1) * 4 + (int.Parse(LM_ID.Substring(7, 2)) - 1);
				TransportManager.instance.missionLMID = LM_ID;
				TransportManager.instance.missionPreLMIndex = LMIndex;
				
				
				HOTween.To(UI_Question.transform, 0.15f, new TweenParms().Prop("localScale", new Vector3(0f, 0f, 0f)).Ease(EaseType.EaseInBack).OnComplete(hideQuestion));
						
				// setting UIs here 
				UI_Object[objectIndex].transform.localScale = Vector3.zero;
				UI_Object[objectIndex].SetActive(true);
				yield return new WaitForSeconds(0.14f);
				HOTween.To(UI_Object[objectIndex].transform, 0.23f,  new TweenParms().Prop("localScale", new Vector3(1f, 1f, 1f)).Ease(EaseType.EaseOutBack));
				
				yield return new WaitForSeconds(0.24f);
				UI_Object[objectIndex].transform.localScale = Vector3.one;

			}
		}
	}
	
	/// <summary>
	/// Runs when the question shrink tween completes.
	/// </summary>
	public void hideQuestion(){
		UI_Question.SetActive(false);
		UI_Activate.SetActive(true);
	}
	
	public void blinkUI(){
		UI_Activate.SetActive(true);
	}
	
	public void showCheck(){
		UI_Activate.SetActive(false);
		UI_Check.SetActive(true);
	}
}
