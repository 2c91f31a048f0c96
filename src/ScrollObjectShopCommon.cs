/*
 * Sets up one shop list entry from ItemCode. Start picks the localized name and optional
 * descriptions, and, depending on AppConfig.OSType, a hard-coded price or which buy button to
 * show. For cash, gift packs and HA_ITEM4 to HA_ITEM6 it then starts ProductRetreving, which waits
 * for GPaymnetManager to finish initializing and replaces the price with the store's price string.
 * Finally a discount ribbon is shown when GameStateManager has discount text for the code.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

public class ScrollObjectShopCommon : MonoBehaviour
{
    /// <summary>
    /// Any code not matched in Start leaves the labels untouched, but the code still needs at least
    /// two characters for the prefix check.
    /// </summary>
    public string ItemCode;
    public UILabel ItemName;
    public UILabel ItemPrice;
    public UILabel ItemDesc;
    public UILabel ItemDesc2;
    /// <summary>
    /// Toggled only for HA_ITEM4 to HA_ITEM6: OSType 1 or 3 shows BTN_Purchase with a price, and
    /// OSType 2 shows BTN_Buy.
    /// </summary>
    public GameObject BTN_Buy;
    public GameObject BTN_Purchase;

    /// <summary>
    /// Shown only when discount text exists for ItemCode; otherwise it keeps its scene state.
    /// </summary>
    public GameObject ShopDCRibbon;
    public UILabel LB_ShopDC;

    // Use this for initialization
    void Start () {
		// Codes are compared exactly and case-sensitively, in order, and the first match sets the
		// labels. PU, HA and GE items take their name from the language sheet under the same key.
		if(ItemCode == "PU_SITEM1") {
            ItemName.text = Language.Get ("PU_SITEM1", "Sheet1");
		} else if(ItemCode == "PU_SITEM2") {
            ItemName.text = Language.Get ("PU_SITEM2", "Sheet1");
        } else if(ItemCode == "PU_SITEM3") {
            ItemName.text = Language.Get ("PU_SITEM3", "Sheet1");
        } else if(ItemCode == "PU_SITEM4") {
            ItemName.text = Language.Get ("PU_SITEM4", "Sheet1");
		} else if(ItemCode == "PU_GITEM1") {
            ItemName.text = Language.Get ("PU_GITEM1", "Sheet1");
		} else if(ItemCode == "PU_GITEM2") {
            ItemName.text = Language.Get ("PU_GITEM2", "Sheet1");
        } else if(ItemCode == "PU_GITEM3") {
            ItemName.text = Language.Get ("PU_GITEM3", "Sheet1");
        } else if(ItemCode == "PU_GITEM4") {
            ItemName.text = Language.Get ("PU_GITEM4", "Sheet1");
        } else if(ItemCode == "PU_GITEM5") {
            ItemName.text = Language.Get ("PU_GITEM5", "Sheet1");
        } else if(ItemCode == "CA_ITEM1") {
            // Cash and coin names are a fixed amount followed by the localized unit word. Prices
            // depend on OSType: 1 or 3 gets a won string, 2 gets a dollar string, and any other
            // value leaves ItemPrice unchanged.
            ItemName.text = "10 " + Language.Get ("T_CASH2", "Sheet1");
            if(AppConfig.OSType == 1 || AppConfig.OSType == 3) {
                ItemPrice.text = "₩1,100";
            } else if(AppConfig.OSType == 2) {
                ItemPrice.text = "$1.09";
            }
        } else if(ItemCode == "CA_ITEM2") {
            ItemName.text = "55 " + Language.Get ("T_CASH2", "Sheet1");
            if(AppConfig.OSType == 1 || AppConfig.OSType == 3) {
                ItemPrice.text = "₩5,500";
            } else if(AppConfig.OSType == 2) {
                ItemPrice.text = "$5.49";
            }
        } else if(ItemCode == "CA_ITEM3") {
            ItemName.text = "120 " + Language.Get ("T_CASH2", "Sheet1");
            if(AppConfig.OSType == 1 || AppConfig.OSType == 3) {
                ItemPrice.text = "₩11,000";
            } else if(AppConfig.OSType == 2) {
                ItemPrice.text = "$10.99";
            }
        } else if(ItemCode == "CA_ITEM4") {
            ItemName.text = "250 " + Language.Get ("T_CASH2", "Sheet1");
            if(AppConfig.OSType == 1 || AppConfig.OSType == 3) {
                ItemPrice.text = "₩22,000";
            } else if(AppConfig.OSType == 2) {
                ItemPrice.text = "$21.99";
            }
        } else if(ItemCode == "CA_ITEM5") {
            ItemName.text = "650 " + Language.Get ("T_CASH2", "Sheet1");
            if(AppConfig.OSType == 1 || AppConfig.OSType == 3) {
                ItemPrice.text = "₩55,000";
            } else if(AppConfig.OSType == 2) {
                ItemPrice.text = "$54.99";
            }
        } else if(ItemCode == "CA_ITEM6") {
            ItemName.text = "1,500 " + Language.Get ("T_CASH2", "Sheet1");
            if(AppConfig.OSType == 1 || AppConfig.OSType == 3) {
                ItemPrice.text = "₩99,000";
            } else if(AppConfig.OSType == 2) {
                ItemPrice.text = "$98.99";
            }
        } else if(ItemCode == "CO_ITEM1") {
            // Coin entries set only the name; no price is set here and no store lookup is started
            // for them.
            ItemName.text = "10,000 " + Language.Get ("T_COIN2", "Sheet1");
        } else if(ItemCode == "CO_ITEM2") {
            ItemName.text = "55,000 " + Language.Get ("T_COIN2", "Sheet1");
        } else if(ItemCode == "CO_ITEM3") {
            ItemName.text = "115,000 " + Language.Get ("T_COIN2", "Sheet1");
        } else if(ItemCode == "CO_ITEM4") {
            ItemName.text = "240,000 " + Language.Get ("T_COIN2", "Sheet1");
        } else if(ItemCode == "CO_ITEM5") {
            ItemName.text = "625,000 " + Language.Get ("T_COIN2", "Sheet1");
        } else if(ItemCode == "CO_ITEM6") {
            ItemName.text = "1,300,000 " + Language.Get ("T_COIN2", "Sheet1");
        } else if(ItemCode == "HA_ITEM1") {
            ItemName.text = Language.Get ("HA_ITEM1", "Sheet1");
        } else if(ItemCode == "HA_ITEM2") {
            ItemName.text = Language.Get ("HA_ITEM2", "Sheet1");
            ItemDesc.text = Language.Get ("HA_ITEM2DESC", "Sheet1");
        } else if(ItemCode == "HA_ITEM3") {
            ItemName.text = Language.Get ("HA_ITEM3", "Sheet1");
            ItemDesc.text = Language.Get ("HA_ITEM3DESC", "Sheet1");
        } else if(ItemCode == "HA_ITEM4") {
            ItemName.text = Language.Get ("HA_ITEM4", "Sheet1");
            if(AppConfig.OSType == 1 || AppConfig.OSType == 3) {
                // With OSType 1 or 3 this item is sold through BTN_Purchase with a won price
                // shown; with OSType 2 BTN_Buy is shown and no price is set here.
                BTN_Buy.SetActive (false);
                BTN_Purchase.SetActive (true);
                ItemPrice.text = "₩5,500";
            } else if(AppConfig.OSType == 2) {
                BTN_Buy.SetActive (true);
                BTN_Purchase.SetActive (false);
            }
        } else if(ItemCode == "HA_ITEM5") {
            ItemName.text = Language.Get ("HA_ITEM5", "Sheet1");
            if(AppConfig.OSType == 1 || AppConfig.OSType == 3) {
                BTN_Buy.SetActive (false);
                BTN_Purchase.SetActive (true);
                ItemPrice.text = "₩16,500";
            } else if(AppConfig.OSType == 2) {
                BTN_Buy.SetActive (true);
                BTN_Purchase.SetActive (false);
            }
        } else if(ItemCode == "HA_ITEM6") {
            ItemName.text = Language.Get ("HA_ITEM6", "Sheet1");
            ItemDesc.text = Language.Get ("HA_ITEM6DESC", "Sheet1");
            if(AppConfig.OSType == 1 || AppConfig.OSType == 3) {
                BTN_Buy.SetActive (false);
                BTN_Purchase.SetActive (true);
                ItemPrice.text = "₩22,000";
            } else if(AppConfig.OSType == 2) {
                BTN_Buy.SetActive (true);
                BTN_Purchase.SetActive (false);
            }
        } else if(ItemCode == "GE_ITEM1") {
            ItemName.text = Language.Get ("GE_ITEM1", "Sheet1");
        } else if(ItemCode == "GE_ITEM2") {
            ItemName.text = Language.Get ("GE_ITEM2", "Sheet1");
        } else if(ItemCode == "GE_ITEM3") {
            ItemName.text = Language.Get ("GE_ITEM3", "Sheet1");
        } else if(ItemCode == "GI_PACK1") {
            // Gift packs use three text lines: the pack name, T_BUY and T_MGIFT.
            ItemName.text = Language.Get ("T_PACK1", "Sheet1");
            ItemDesc.text = Language.Get ("T_BUY", "Sheet1");
            ItemDesc2.text = Language.Get ("T_MGIFT", "Sheet1");
            if(AppConfig.OSType == 1 || AppConfig.OSType == 3) {
                ItemPrice.text = "₩6,600";
            } else if(AppConfig.OSType == 2) {
                ItemPrice.text = "$6.59";
            }
        } else if(ItemCode == "GI_PACK2") {
            ItemName.text = Language.Get ("T_PACK2", "Sheet1");
            ItemDesc.text = Language.Get ("T_BUY", "Sheet1");
            ItemDesc2.text = Language.Get ("T_MGIFT", "Sheet1");

            if(AppConfig.OSType == 1 || AppConfig.OSType == 3) {
                ItemPrice.text = "₩55,000";
            } else if(AppConfig.OSType == 2) {
                ItemPrice.text = "$43.99";
            }
        } else if(ItemCode == "GI_PACK3") {
            ItemName.text = Language.Get ("T_PACK3", "Sheet1");
            ItemDesc.text = Language.Get ("T_BUY", "Sheet1");
            ItemDesc2.text = Language.Get ("T_MGIFT", "Sheet1");
            if(AppConfig.OSType == 1 || AppConfig.OSType == 3) {
                ItemPrice.text = "₩110,000";
            } else if(AppConfig.OSType == 2) {
                ItemPrice.text = "$109.99";
            }
        }
		

        // The first two characters decide which items use store prices: "CA" and "GI" codes, plus
        // HA_ITEM4 to HA_ITEM6. Substring throws ArgumentOutOfRangeException if ItemCode is
        // shorter than two characters.
        string p_type = ItemCode.Substring (0, 2);
        if (p_type == "CA" || p_type == "GI" || ItemCode == "HA_ITEM4" || ItemCode == "HA_ITEM5" || ItemCode == "HA_ITEM6") {
            StartCoroutine (ProductRetreving ());
        }

        // A null result leaves the ribbon as it was; any other string is shown as is in the ribbon
        // label.
        if (GameStateManager.instance.getShopDiscountInfo (ItemCode) != null) {
            ShopDCRibbon.SetActive (true);
            LB_ShopDC.text = GameStateManager.instance.getShopDiscountInfo (ItemCode);
        }
    }

    /// <summary>
    /// Runs synchronously up to its first yield, so "-" replaces any price Start wrote as soon as
    /// the coroutine starts, and stays until a store price is found.
    /// </summary>
    public IEnumerator ProductRetreving () {
            
        ItemPrice.text = "-";
        TextAsset shopItemsText = (TextAsset)Resources.Load ("GameInfo/ShopItemInfo", typeof(TextAsset));
        JSONNode NodeShopInfo = JSON.Parse (shopItemsText.text);
        // Element 3 of this item's ShopItemInfo entry is the product id used as the key into
        // GPaymnetManager.prodInfo.
        string itemCD = NodeShopInfo [ItemCode] [3].Value;
        
        // Polls every 0.3 seconds until GPaymnetManager.isInited is true; if it already is, no
        // wait happens. There is no timeout, so the price stays "-" for as long as initialization
        // does not complete.
        while (!GPaymnetManager.isInited) {
            yield return new WaitForSeconds (0.3f);
            if (GPaymnetManager.isInited) {
                break;
            }
        }

        string p_type = ItemCode.Substring (0, 2);
        // If prodInfo is still null after initialization, the price keeps showing "-"; otherwise
        // the store string for itemCD replaces it.
        if (GPaymnetManager.prodInfo != null) {
            if (p_type == "CA" || p_type == "GI") {
                ItemPrice.text = GPaymnetManager.prodInfo [itemCD];
            } else if (ItemCode == "HA_ITEM4" || ItemCode == "HA_ITEM5" || ItemCode == "HA_ITEM6") {
                ItemPrice.text = GPaymnetManager.prodInfo [itemCD];
            }
        } 
    }
}
