/*
 * Fills a planet statistics panel with localized text. Start sets the fixed heading labels once,
 * and setPlanetStatInfo must be called afterwards to fill the value labels from a per-stage JSON
 * table, GameStateManager counts and localized unit words.
 */
using UnityEngine;

public class PlanetStatInfoControl : MonoBehaviour
{

	public UILabel LB_Stats;
	public UILabel LB_TVisitCnty;
	public UILabel LB_TVisitCity;
	public UILabel LB_TLandmark;
	public UILabel LB_TDecoration;
	public UILabel LB_TPlanetFriend;
	public UILabel LB_PuzzleState;
	public UILabel LB_VisitCountry;
	public UILabel LB_VisitCity;
	public UILabel LB_LandmarkCount;
	public UILabel LB_DecoCount;
	public UILabel LB_CharacterCount;

	public GameObject[] UICharacter;


	// Use this for initialization
	void Start ()
	{
		LB_Stats.text = Language.Get("STAT_TITLE", "Sheet1");
		LB_TVisitCnty.text = Language.Get("STAT_COUNTRY", "Sheet1");
		LB_TVisitCity.text = Language.Get("STAT_CITY", "Sheet1");
		LB_TLandmark.text = Language.Get("STAT_LANDMARK", "Sheet1");
		LB_TDecoration.text = Language.Get("STAT_DECO", "Sheet1");
		LB_TPlanetFriend.text = Language.Get("STAT_PLANETFRIEND", "Sheet1");


	}

	public void setPlanetStatInfo ()
	{
		TextAsset itemInfo = (TextAsset)Resources.Load ("GameInfo/PlanetInfoByStage", typeof(TextAsset));
		SimpleJSON.JSONNode allItemInfo = SimpleJSON.JSONNode.Parse (itemInfo.text);

		int stage = GameStateManager.instance.getMyPuzzleLevel ();

		// Only the value 2 shows the second character object; any other value shows the first.
		if (GameStateManager.instance.getMyMainCharacters() == 2) {
			UICharacter [0].SetActive (false);
			UICharacter [1].SetActive (true);
		} else {
			UICharacter [0].SetActive (true);
			UICharacter [1].SetActive (false);
		}
		LB_PuzzleState.text = stage + " Stage";
		// The stage row is read by position: element 0 is the country count, 1 the city count and
		// 2 the people count.
		LB_VisitCountry.text = allItemInfo [stage.ToString ()] [0].Value + " " + Language.Get ("PLANET_STAT_COUNTRY", "Sheet1");
		LB_VisitCity.text = allItemInfo [stage.ToString ()] [1].Value + " " + Language.Get ("PLANET_STAT_CITY", "Sheet1");
		// Language 0 puts the landmark title word after the count; other languages use the generic
		// counter word.
		if (GameStateManager.instance.getLang () == 0) {
			LB_LandmarkCount.text = GameStateManager.instance.getLandmarkCount () + " " + Language.Get ("STAT_LANDMARK", "Sheet1");
		} else {
			LB_LandmarkCount.text = GameStateManager.instance.getLandmarkCount () + " " + Language.Get ("N_COUNT", "Sheet1");
		}
		LB_DecoCount.text = GameStateManager.instance.getDecoCount () + " " + Language.Get ("N_COUNT", "Sheet1");
		// The table's people value is shown one higher, so a stored 4 displays as 5.
		LB_CharacterCount.text = (allItemInfo [stage.ToString ()] [2].AsInt + 1) + " " + Language.Get ("PLANET_STAT_PEOPLE", "Sheet1");


	}

}
