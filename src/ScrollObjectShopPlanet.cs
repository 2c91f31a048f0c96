/*
 * Fills one planet shop entry from product_id, whose two-letter prefix selects the layout. TL
 * entries show a gem tier and the gem increase text, PE and BG entries get their owned and in-use
 * state from setPlanetPetBGInfo, SP and TL_SPE entries show a pet reward icon, and other entries
 * use the deco increase text. The display name comes from LandmarkDecoName, in the column that
 * matches the current language. Button handlers pass product_id to the PopUpShopController on the
 * Container_Shop object.
 */
using UnityEngine;
using SimpleJSON;

public class ScrollObjectShopPlanet : MonoBehaviour
{
    public UILabel ItemName;
    public UILabel ItemCount;

    public UILabel ItemPrice;
    public UILabel ItemUpgrade;
    public UILabel ItemDecoRate;

    public UISprite ObjectUI;

    public UILabel LB_Lock;
    public UILabel LB_LockDesc;
    public UILabel LB_Increase;
    public UILabel LB_Apply;
    public UILabel LB_InApply;
    public UILabel LB_Restore;

    public GameObject ObjectLock;
    public GameObject ShopDecoRateGroup;
    public GameObject BTN_Buy;
    public GameObject BTN_Apply;
    public GameObject BTN_Restore;
    public GameObject UI_Upgrade;
    public GameObject UI_Gem;
    public GameObject UI_GemIncrease;
    public GameObject UI_House;
    public GameObject UI_New;

    public GameObject[] PriceType;
    public GameObject[] ObjectSize;
    /// <summary>
    /// Two reward icons switched as a pair: element 0 for "001", SP_001 and TL_SPE_01, and element
    /// 1 for "002", SP_002 and TL_SPE_02. When the array is not empty it needs at least two
    /// elements.
    /// </summary>
    public GameObject[] PetReward;

    public GameObject RingUp;
    public GameObject RingDown;

    /// <summary>
    /// Read by position: characters 0-1 are the type prefix, and characters 3-5 are the number
    /// checked for PE codes. When PetReward is not empty, Start takes the first six characters, so
    /// the id must be at least six long.
    /// </summary>
    public string product_id;
    // Use this for initialization
    void Start () {
        // Lock label offsets for language codes 0 to 4 keep the translated texts lined up; any
        // other code uses the last pair.
        if (GameStateManager.instance.getLang() == 0) {
            LB_Lock.transform.localPosition = new Vector3 (73, -4, 0);
            LB_LockDesc.transform.localPosition = new Vector3 (16, -4, 0);
        } else if (GameStateManager.instance.getLang() == 1) {
            LB_Lock.transform.localPosition = new Vector3 (42, -4, 0);                                             
            LB_LockDesc.transform.localPosition = new Vector3 (5, -4, 0);
        } else if (GameStateManager.instance.getLang() == 2) {
            LB_Lock.transform.localPosition = new Vector3 (40, -4, 0);
            LB_LockDesc.transform.localPosition = new Vector3 (0, -4, 0);
        } else if (GameStateManager.instance.getLang() == 3) {
            LB_Lock.transform.localPosition = new Vector3 (42, -4, 0);
            LB_LockDesc.transform.localPosition = new Vector3 (5, -4, 0);
        } else if (GameStateManager.instance.getLang() == 4) {
            LB_Lock.transform.localPosition = new Vector3 (5, -4, 0);
            LB_LockDesc.transform.localPosition = new Vector3 (14, -4, 0);
        } else {
            LB_Lock.transform.localPosition = new Vector3 (76, -4, 0);
            LB_LockDesc.transform.localPosition = new Vector3 (16, -4, 0);
        }

        LB_LockDesc.text = Language.Get ("SO_LOCKCONDITION", "Sheet1");
        // Entries without ShopDecoRateGroup skip the increase text. A PE code with an empty
        // PetReward array falls through to the deco layout.
        if (ShopDecoRateGroup != null) {
            if (product_id.Substring (0, 2) == "TL") {
                ItemDecoRate.transform.localPosition = new Vector3 (90, -110, 0);
                LB_Increase.transform.localPosition = new Vector3 (-10, -109, 0);
                LB_Increase.text = Language.Get ("SO_GEMINCREASE", "Sheet1");
            }  else if (product_id.Substring (0, 2) == "PE" && PetReward.Length > 0) {
                // Characters 3-5 of a PE code choose the reward text and icon, e.g. "PE_001_01"
                // shows SO_HEARTUP and PetReward[0]. Any other number leaves both as they were.
                if (product_id.Substring (3, 3) == "001") {
                    LB_Increase.text = Language.Get ("SO_HEARTUP", "Sheet1");
                    PetReward [0].SetActive (true);
                    PetReward [1].SetActive (false);

                } else if (product_id.Substring (3, 3) == "002") {
                    LB_Increase.text = Language.Get ("SO_ICEBARUP", "Sheet1");
                    PetReward [0].SetActive (false);
                    PetReward [1].SetActive (true);
                }
            }else {
                ItemDecoRate.transform.localPosition = new Vector3 (90, -110, 0);
                LB_Increase.transform.localPosition = new Vector3 (-10, -109, 0);
                LB_Increase.text = Language.Get ("SO_DECOINCREASE", "Sheet1");
            } 
        }

        TextAsset shopPlanetsText = (TextAsset)Resources.Load ("GameInfo/LandmarkDecoName", typeof(TextAsset));
        JSONNode NodeShopPlanetInfo = JSON.Parse (shopPlanetsText.text);


        // Maps the language code to a LandmarkDecoName column: 0 reads 1, 1 reads 0, 2 reads 3, 3
        // reads 4, 4 reads 2, and any other code reads 1.
        int index = 1;    
        if (GameStateManager.instance.getLang() == 0) {
            index = 1;
        } else if (GameStateManager.instance.getLang() == 1) {
            index = 0;
        } else if (GameStateManager.instance.getLang() == 2) {
            index = 3;
        } else if (GameStateManager.instance.getLang() == 3) {
            index = 4;
        } else if (GameStateManager.instance.getLang() == 4) {
            index = 2;
        } else {
            index = 1;
        }
            
        ItemName.text = NodeShopPlanetInfo [product_id] [index].Value;
            
        if (product_id.Substring (0, 2) == "PE" || product_id.Substring (0, 2) == "BG") {
            setPlanetPetBGInfo ();
        }

        // TL gems come in tiers: the listed codes pick jewelry1 to jewelry4, and any other TL code
        // gets jewelry5. Non-TL entries hide UI_Gem when it exists.
        if (product_id.Substring (0, 2) == "TL" && UI_Gem != null) {
            UI_Gem.SetActive (true);
            if (product_id == "TL_001_01" || product_id == "TL_001_02") {
                UI_Gem.GetComponent<UISprite> ().spriteName = "jewelry1";
            } else if (product_id == "TL_001_03" || product_id == "TL_002_01") {
                UI_Gem.GetComponent<UISprite> ().spriteName = "jewelry2";
            } else if (product_id == "TL_003_01" || product_id == "TL_004_01" || product_id == "TL_SPE_01" || product_id == "TL_SPE_02") {
                UI_Gem.GetComponent<UISprite> ().spriteName = "jewelry3";
            } else if (product_id == "TL_005_01" || product_id == "TL_006_01" || product_id == "TL_009_01") {
                UI_Gem.GetComponent<UISprite> ().spriteName = "jewelry4";
            } else {
                UI_Gem.GetComponent<UISprite> ().spriteName = "jewelry5";
            }
        } else if(UI_Gem != null) {
            UI_Gem.SetActive (false);
        }

        if (PetReward.Length > 0) {
            if (product_id.Substring (0, 6) == "SP_001" || product_id == "TL_SPE_01") {
                PetReward [0].SetActive (true);
                PetReward [1].SetActive (false);
            } else if (product_id.Substring (0, 6) == "SP_002" || product_id == "TL_SPE_02") {
                PetReward [0].SetActive (false);
                PetReward [1].SetActive (true);
            }
        }
    }

    /// <summary>
    /// Each handler looks up Container_Shop by name on every call; if that object is absent or
    /// inactive, Find returns null and the call throws a NullReferenceException.
    /// </summary>
    public void buyPlanetItem () {
        GameObject.Find ("Container_Shop").GetComponent<PopUpShopController> ().buyPlanetItem (product_id);
    }

    public void usePetBGItem () {
        GameObject.Find ("Container_Shop").GetComponent<PopUpShopController> ().usePetBGItem (product_id);
    }

    public void retoreBGItem () {
        GameObject.Find ("Container_Shop").GetComponent<PopUpShopController> ().retoreBGItem ();
    }
        
    /// <summary>
    /// Element 3 of the PetBGInfo entry is the item's id. It is compared with the colon-separated
    /// purchased list and then with the equipped ids, so later checks override earlier ones.
    /// Element 4 is the pet's rate, shown with a plus sign.
    /// </summary>
    public void setPlanetPetBGInfo () {
        TextAsset petbgText = (TextAsset)Resources.Load ("GameInfo/PetBGInfo", typeof(TextAsset));
        JSONNode PetBGInfo = JSON.Parse (petbgText.text);

        LB_Apply.text = Language.Get ("T_APPLY", "Sheet1");
        LB_InApply.text = Language.Get ("T_INAPPLY", "Sheet1");

        if (product_id.Substring (0, 2) == "PE") {
            // A blank or whitespace-only purchased list skips the search. A match, e.g. id "b" in
            // "a:b", swaps Buy for Apply.
            if (GameStateManager.instance.getPurchasedPet ().Trim () != string.Empty) {
                
                string[] PetSplits = GameStateManager.instance.getPurchasedPet ().Split (new char[] { ':' });
                for (int i = 0; (i < PetSplits.Length); i++) {
                    if (PetBGInfo [product_id] [3].Value == PetSplits [i]) {
                        LB_InApply.gameObject.SetActive (false);
                        BTN_Buy.SetActive (false);
                        BTN_Apply.SetActive (true);
                        break;
                    }
                }

            }
            // Runs after the purchase search, so a pet equipped in either getMyPet or getMyPet2
            // shows the in-use label with both buttons hidden, whatever the search found.
            if (PetBGInfo [product_id] [3].Value == GameStateManager.instance.getMyPet ()) {
                LB_InApply.gameObject.SetActive (true);
                BTN_Buy.SetActive (false);
                BTN_Apply.SetActive (false);
            }

            if (PetBGInfo [product_id] [3].Value == GameStateManager.instance.getMyPet2 ()) {
                LB_InApply.gameObject.SetActive (true);
                BTN_Buy.SetActive (false);
                BTN_Apply.SetActive (false);
            }
            ItemDecoRate.text = "+" + PetBGInfo [product_id] [4].Value;
        } else if (product_id.Substring (0, 2) == "BG") {
            
            // Same flow for backgrounds, except that owned entries also hide Restore and no rate
            // is written to ItemDecoRate.
            if (GameStateManager.instance.getPurchasedBG ().Trim () != string.Empty) {
                // after purchaseing
                string[] BGSplits = GameStateManager.instance.getPurchasedBG ().Split (new char[] { ':' });
                for (int i = 0; (i < BGSplits.Length); i++) {
                    if (PetBGInfo [product_id] [3].Value == BGSplits [i]) {
                        LB_InApply.gameObject.SetActive (false);
                        BTN_Restore.SetActive (false);
                        BTN_Buy.SetActive (false);
                        BTN_Apply.SetActive (true);
                        break;
                    }
                }
            }
            // The equipped background shows the in-use label plus a Restore button, and the
            // Restore text is localized only here.
            if (PetBGInfo [product_id] [3].Value == GameStateManager.instance.getMyBG ()) {
                LB_Restore.text = Language.Get ("T_RESTORE", "Sheet1");
                LB_InApply.gameObject.SetActive (true);
                BTN_Restore.SetActive (true);
                BTN_Buy.SetActive (false);
                BTN_Apply.SetActive (false);
            }
        }
    }
}
