/*
 * Spawns the planet's characters and pets under the "CharactersContainer" object and decides which
 * one turns when two of them meet. Start finds the container first and, on the player's own
 * planet, builds the roster at once. On a friend's planet initCharacters must be called from
 * outside, and only after Start, because every spawn parents to that container. Pets get fixed
 * names when spawned so that changePetByShop can later find and replace them with GameObject.Find.
 * changeDirection reads the two objects placed in encounterCharacters and turns one of them when
 * both head the same way.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using SimpleJSON;

public class CharacterManager : MonoBehaviour
{

	public bool isMyPlanet = false;

	public GameObject[] mainCharacters;
	public GameObject[] globalCharacters;
	public GameObject[] myPets;
	public GameObject[] myPets2;

	/// <summary>
	/// Public pair read by changeDirection; both slots must be set for it to act, and slot 0 is
	/// checked first.
	/// </summary>
	public GameObject[] encounterCharacters = new GameObject[2];

	public GameObject characterBubble;
	private GameObject[] characterObjects;

	private GameObject characterContainer;

	private int startCharacterCount;

	// Use this for initialization
	void Start ()
	{
		characterContainer = GameObject.Find("CharactersContainer");
		if(isMyPlanet) initCharacters();
	}

	/// <summary>
	/// Reads the stage's character count from the JSON resource (the third element of that stage's
	/// entry). It sizes characterObjects as two main characters plus that count, then spawns the
	/// globals and, on the own planet only, the equipped pets.
	/// </summary>
	public void initCharacters(){
		int stage;
		if(isMyPlanet){
			stage = GameStateManager.instance.getMyPuzzleLevel();
		}else{
			stage = GameStateManager.instance.getFriendMemberInfo(0);
		}

		TextAsset jsonAsset = (TextAsset) Resources.Load("GameInfo/PlanetInfoByStage", typeof(TextAsset));
		JSONNode planetJson = JSONNode.Parse (jsonAsset.text);
		
		int indiCharacterCount = planetJson[stage.ToString()][2].AsInt;

		startCharacterCount = indiCharacterCount;
		// If the stage entry gives 3, characterAllCount is 5.
		int characterAllCount = 2 + startCharacterCount;
		
		characterObjects = new GameObject[characterAllCount];
		
		//main character
		characterObjects[0] = spawnCharacter(mainCharacters[0]);
		characterObjects[1] = spawnCharacter(mainCharacters[1]);
		
		// A value of 1 flags the first main character; any other value flags the second.
		if(GameStateManager.instance.getMyMainCharacters() == 1){
			characterObjects[0].GetComponent<CharacterBehavior>().mainCharacter = true;
		}else{
			characterObjects[1].GetComponent<CharacterBehavior>().mainCharacter = true;
		}
		
		//pick global characters
		for(int i = 1 ; i < (characterAllCount - 1) ; i ++){
			if(globalCharacters[i - 1] != null){
				characterObjects[i]= spawnCharacter(globalCharacters[i - 1]);
			}
		}


		if(isMyPlanet){
			//spawn my pet
			if(GameStateManager.instance.getMyPet() != string.Empty){
				string petProductCode = GameStateManager.instance.getMyPet();
				int petIndex = 0;
				
				if(petProductCode == "1_1"){
					petIndex = 0;
				}else if(petProductCode == "1_2"){
					petIndex = 1;
				}else if(petProductCode == "1_3"){
					petIndex = 2;
				}else if(petProductCode == "1_4"){
					petIndex = 3;
				}
				
				spawnPet(myPets[petIndex]);
			}
			
			if(GameStateManager.instance.getMyPet2() != string.Empty){
				string petProductCode = GameStateManager.instance.getMyPet2();
				int petIndex = 0;

				if(petProductCode == "2_1"){
					petIndex = 0;
				}else if(petProductCode == "2_2"){
					petIndex = 1;
				}else if(petProductCode == "2_3"){
					petIndex = 2;
				}

				spawnPet(myPets2[petIndex],2);
			}
		}
	}

	private GameObject spawnCharacter(GameObject characterObj){
		GameObject characterSpawned = Instantiate(characterObj) as GameObject;
		characterSpawned.name = characterObj.name;
		characterSpawned.transform.parent = characterContainer.transform;
		return characterSpawned;
	}

	/// <summary>
	/// Names the clone "PetRoy" for type 1 and "PetCoco" for type 2, and changePetByShop finds the
	/// existing pet by these names, so the two must stay in step. Any other type keeps the name
	/// Instantiate gives it.
	/// </summary>
	private GameObject spawnPet(GameObject petObj, int petType = 1){
		GameObject petSpawned = Instantiate(petObj) as GameObject;
		if(petType == 1){
			petSpawned.name = "PetRoy";
		}else if(petType == 2){
			petSpawned.name = "PetCoco";
		}
		petSpawned.transform.parent = characterContainer.transform;
		return petSpawned;
	}
	
	/// <summary>
	/// Both code families map onto indices 0 to 3 (an unknown code gives 0), and petType picks the
	/// array, so "2_1" with petType 1 spawns myPets[0]. The old pet of that type is destroyed
	/// first, but Destroy takes effect at the end of the frame, so old and new clones briefly share
	/// the name.
	/// </summary>
	public void changePetByShop(string friendPetItem, int petType = 1){
		int petIndex = 0;

		if(friendPetItem == "1_1"){
			petIndex = 0;
		}else if(friendPetItem == "1_2"){
			petIndex = 1;
		}else if(friendPetItem == "1_3"){
			petIndex = 2;
		}else if(friendPetItem == "1_4"){
			petIndex = 3;
		}else if(friendPetItem == "2_1"){
			petIndex = 0;
		}else if(friendPetItem == "2_2"){
			petIndex = 1;
		}else if(friendPetItem == "2_3"){
			petIndex = 2;
		}

		if(petType == 1){
			if(GameObject.Find("PetRoy")){
				Destroy(GameObject.Find("PetRoy"));
			}
			spawnPet(myPets[petIndex],petType);
		}else if(petType == 2){
			if(GameObject.Find("PetCoco")){
				Destroy(GameObject.Find("PetCoco"));
			}
			spawnPet(myPets2[petIndex],petType);
		}
	}

	public void spawnFriendPet(string friendPetItem, int petType = 1){
		int petIndex = 0;
		
		if(friendPetItem == "1_1"){
			petIndex = 0;
		}else if(friendPetItem == "1_2"){
			petIndex = 1;
		}else if(friendPetItem == "1_3"){
			petIndex = 2;
		}else if(friendPetItem == "1_4"){
			petIndex = 3;
		}else if(friendPetItem == "2_1"){
			petIndex = 0;
		}else if(friendPetItem == "2_2"){
			petIndex = 1;
		}else if(friendPetItem == "2_3"){
			petIndex = 2;
		}
		
		// Unlike changePetByShop, this skips an empty prefab slot and spawns nothing; no existing
		// pet is removed first.
		if(petType == 1 && myPets[petIndex] != null){
			spawnPet(myPets[petIndex],petType);
		}else if(petType== 2 && myPets2[petIndex] != null){
			spawnPet(myPets2[petIndex],petType);
		}
	}

	/// <summary>
	/// Acts only when both slots are set and both objects move the same way. Names are matched by
	/// prefix, so each must be at least four characters or Substring throws. Only Char–Char and
	/// Char–Pet orders are handled; a Pet in slot 0 leaves the pair alone.
	/// </summary>
	public void changeDirection(){
		if(encounterCharacters[0] != null && encounterCharacters[1] != null){
		if(encounterCharacters[0].name.Substring(0, 4) == "Char" && encounterCharacters[1].name.Substring(0, 4) == "Char"){
			if(encounterCharacters[0].GetComponent<CharacterBehavior>().movingDirection == encounterCharacters[1].GetComponent<CharacterBehavior>().movingDirection){
		 		// The one playing a mission keeps its course; if neither is, slot 0 turns.
		 		if(encounterCharacters[0].GetComponent<CharacterBehavior>().missionPlaying){
					encounterCharacters[1].GetComponent<CharacterBehavior>().changeDirection(0.0f);
				}else if(encounterCharacters[1].GetComponent<CharacterBehavior>().missionPlaying){
					encounterCharacters[0].GetComponent<CharacterBehavior>().changeDirection(0.0f);
				}else{
					encounterCharacters[0].GetComponent<CharacterBehavior>().changeDirection(0.0f);
				}
			}
		}else if(encounterCharacters[0].name.Substring(0, 4) == "Char" && encounterCharacters[1].name.Substring(0, 3) == "Pet" ){
			// In a character–pet meeting the pet always turns.
			if(encounterCharacters[0].GetComponent<CharacterBehavior>().movingDirection == encounterCharacters[1].GetComponent<PetController>().movingDirection){
				encounterCharacters[1].GetComponent<PetController>().changeDirection(0.0f);
			}
		}
	   }
	}
}
