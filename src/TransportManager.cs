/*
 * Schedules and spawns the vehicles that cross the planet's character path, each flagged as a
 * mission vehicle or not. Start reads a puzzle level, either the player's own or a friend's, and
 * derives from it how many vehicle types are in use and how spawns are spaced. initTransport then
 * queues one delayed recycleTransport coroutine per vehicle type, while preRecycleTransport queues
 * one more with its own mission choice. Each coroutine counts an appearance, waits, and calls
 * spawnVehicle, which instantiates the prefab under transportContainer, places it at a random end
 * of the path and plays a sound. The static instance is set in Awake.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System;

public class TransportManager : MonoBehaviour {
	
	public static TransportManager instance;
	
	public bool isMyPlanet;
	public GameObject[] objVehicles;
	public GameObject transportContainer;
	public GameObject[] touristObject;
	
	
	internal GameObject transportObject;
	
	public GameObject missionVehicleObj1;
	public GameObject missionVehicleObj2;
		
	
	// for mission
	internal int missionVehicleLMIndex = -1;
	internal int missionVehicleCharIndex = -1;
	
	internal int missionCharIndex = -1;
	internal string missionLMID = string.Empty;
	
	internal int missionCharPreIndex = -1;
	internal int missionPreLMIndex = -1;
	
	internal GameObject missionCharacterObj;
	internal GameObject missionUIObj;
	
	
	internal int myPuzzleLevel;
	
	
	internal int vehicleCount = 0;
	
	private float spawnInterval = 20;
	private float startInterval = 5;
	
	
	private int vehicleAppear = 0;
	

	private int vehicleMissionRnd = 0;
	
	private int missionInterval = 2;
	
	
	void Awake(){
		instance = this;
	}
	
	void Start(){
		
		if(isMyPlanet){
			myPuzzleLevel = GameStateManager.instance.getMyPuzzleLevel();
			
		}else{
			myPuzzleLevel = GameStateManager.instance.getFriendMemberInfo (0);
		}
		vehicleAppear = 0;
		// The division is integer division, so FloorToInt gets a whole number. For example, level
		// 45 gives 44 / 20 = 2, so vehicle indices 0 to 2 are in use, and any level from 1 to 20
		// gives 0.
		vehicleCount = Mathf.FloorToInt(((myPuzzleLevel - 1) / 20));

		vehicleMissionRnd = UnityEngine.Random.Range(0, vehicleCount + 1);
		
		// Above level 60 the first spawn and the later ones are spaced further apart.
		if(myPuzzleLevel > 60){
			spawnInterval = 23;
			startInterval = 8;
			missionInterval = 2;
		}
	}
	
	public void initTransport(){
		// Levels 11 to 20 queue only vehicle 0, as a mission, after 25 seconds plus the random
		// delay, while level 10 or lower queues nothing here.
		if(myPuzzleLevel > 10 && myPuzzleLevel <= 20){
			StartCoroutine(recycleTransport(0, 25, true));
		}else if(myPuzzleLevel > 20){
			int destntaionNum = UnityEngine.Random.Range(0, vehicleCount + 1);
			
			int missionNum = UnityEngine.Random.Range(0, vehicleCount + 1);
			
			missionNum = missionNum + 1;
			
			
			
			// Caps how many vehicles may be flagged as missions; with vehicleCount 2 and
			// missionInterval 2 the cap is 2.
			int missionCount = (vehicleCount / missionInterval) + 1;
			int missionCountNow = 0;
			for(int q=1; q<=vehicleCount + 1; q++){
				bool isMission = false;
				// Trace with vehicleCount 2 and missionNum 2: q=1 gives 3 % 2, so no mission; q=2
				// gives 4 % 2 == 0, so a mission; q=3 fails the modulo, but it is the last vehicle
				// and vehicleCount >= 2, so it is also a mission. That makes two, within the cap.
				if((q + missionNum) % missionInterval == 0){
					isMission = true;
					missionCountNow++;
				}else if(vehicleCount >= missionInterval && q == vehicleCount + 1){
					isMission = true;
					missionCountNow++;
				}
				if(missionCountNow > missionCount) isMission = false;
				
				// Offsetting by the random destntaionNum makes every index from 0 to vehicleCount
				// come up exactly once across the loop, starting from a random one.
				int randomVehicleIndex = (destntaionNum + q) % (vehicleCount + 1); // 0 ~ vehicleCount
				
				if(q == 1){
					StartCoroutine(recycleTransport(randomVehicleIndex, startInterval, isMission));
				}else{
					// With the default intervals, q=2 is queued at 2*20-5 = 35 seconds and q=3 at
					// 55 seconds, each plus 0 to 5 random seconds.
					StartCoroutine(recycleTransport(randomVehicleIndex, q * spawnInterval - startInterval, isMission));
				}
			}
		}
	}
	
	public void preRecycleTransport(int vIndex, float startAfter = 0){
		bool isMission = false;
		
		// With vehicleCount 0 the modulo on the next line would divide by zero, so the offset is
		// fixed at 1 and every appearance where (vehicleAppear + 1) % 3 == 0 becomes a mission.
		if(vehicleCount == 0) vehicleMissionRnd = 1;
		else if(vehicleAppear % vehicleCount == 0) vehicleMissionRnd = UnityEngine.Random.Range(0, vehicleCount + 1);

		
		// Roughly every third appearance is a mission, shifted by vehicleMissionRnd; for example,
		// appearance 5 with offset 1 gives 6 % 3 == 0.
		if((vehicleAppear + vehicleMissionRnd) % 3 == 0){
			isMission = true;
		}
		StartCoroutine(recycleTransport(vIndex, startAfter, isMission));
	}
	
	public IEnumerator recycleTransport(int vIndex, float startAfter = 0, bool isMission = false){
		// The counter rises when the coroutine starts, not when the vehicle appears, so queued but
		// unspawned vehicles already count.
		vehicleAppear++;
		float rndTime = UnityEngine.Random.Range(0.0f, 5.0f);
		yield return new WaitForSeconds(startAfter + rndTime);
		spawnVehicle (objVehicles[vIndex], isMission);
	}
	
	
	public GameObject spawnVehicle(GameObject vehicleObj, bool isMission = false){
		GameObject go;
		go = (GameObject)Instantiate (vehicleObj);
		go.name = vehicleObj.name;
		go.transform.parent = transportContainer.transform;
		go.GetComponent<TransportBehavior>().isMission = isMission;
		
		float direction = UnityEngine.Random.value;
		
		direction = UnityEngine.Random.value;
		// Half the vehicles start at startPosition with direction 0 and the rest at endPosition
		// with direction 1. The Find call runs on every spawn and needs an active object named
		// CharacterMovePath.
		if(direction < 0.5){
			go.transform.position = GameObject.Find ("CharacterMovePath").GetComponent<CharacterMovePath>().startPosition;
			go.GetComponent<TransportBehavior>().movingDirection = 0;
		}else{
			go.transform.position = GameObject.Find ("CharacterMovePath").GetComponent<CharacterMovePath>().endPosition;
			go.GetComponent<TransportBehavior>().movingDirection = 1;
		}
		
		// The sound is picked by prefab name; any name not listed gets sound 13.
		if( vehicleObj.name == "Vehicle04" ){
			SoundManager.instance.playPlanetSound(14);
		}else if( vehicleObj.name == "Vehicle10" ){
			SoundManager.instance.playPlanetSound(16);
		}else{
			SoundManager.instance.playPlanetSound(13);
		}
		
		return go;
	}
	
	/// <summary>
	/// Always uses the first tourist prefab, placed at the given position under the same container
	/// as the vehicles.
	/// </summary>
	public GameObject spawnTourist(Vector3 initPosition){
		GameObject go;
		go = (GameObject)Instantiate (touristObject[0]);
		go.transform.parent = transportContainer.transform;
		
		go.transform.position = initPosition;
		
		return go;
	}
	
}
