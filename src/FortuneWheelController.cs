/*
 * Runs one fortune-wheel spin, from the play button to the prize popup, and then tears the wheel
 * UI down. playWheel spends a free chip or gems through a server coroutine. startWheel takes the
 * winning segment index and starts the spin. Update keeps turning the wheel until a stop is
 * requested and the wheel's angle falls inside that segment's window. A HOTween ease-out then
 * brings the wheel to rest, and btnFinish chains on to the win popup. The playRotate state,
 * luckyno and stopBlinking carry the spin's progress from one callback to the next.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class FortuneWheelController : MonoBehaviour {

    // USER INFO
    public UILabel LB_PlayAmount;

    // WHEEL
    public GameObject WheelContainer;
    public GameObject UI_Wheel;
    public GameObject BTN_Play;
    public GameObject BTN_Stop;
    public GameObject BTN_Close;
    public GameObject LB_Stop;
    public GameObject Guage_Gem;

    // INFO
    public GameObject UI_Gem;
    public GameObject UI_Chip;
    public GameObject UI_Processing;

    // POPUP
    public GameObject Popup_OutOfGem;
    public GameObject Popup_WinItem;
    public GameObject Modal_BG;

    // BULBS
    public GameObject[] UI_BulbSmall;
    public GameObject[] UI_BulbBig;

    // LUCKY NO
    public int luckyno;

    // ANIMATION
    int playRotate; // 0:not start, 1:under rotation, 2:stop pressed, 3:rotate down

    // BULB
    int loopIndex = 0;

    // GEM
    int casinoPlayCount;
    /// <summary>
    /// Price of the next play, read from the CasinoInfo table by setBetAmount and compared with the
    /// gem balance in playWheel.
    /// </summary>
    int betAmount;
    
    // ROTATED
    float[,] fortuneluck = {{5,25},{35,55},{65,85},{95,115},{125,145},{155,175},{185,205},{215,235},{245,265},{275,295},{305,325},{335,355}};

    // BTN TOGGLE
    bool stopBlinking;


    /// <summary>
    /// Prices the play first, then slides the wheel container to y 10 over 0.4 s after a 0.2 s
    /// delay, with an overshooting ease.
    /// </summary>
    void Start()
    {
        setBetAmount(); // SET PRICE

        // Wheel Move UP
        Holoville.HOTween.HOTween.To(WheelContainer.transform, 0.4f, new Holoville.HOTween.TweenParms().Prop("localPosition", new Vector3(0, 10, 0), false).Ease(EaseType.EaseOutBack).Delay(0.2f));
    }

    void Update()
    {
        // States 1 and 2 both spin the wheel at a constant rate. State 3 drops out here, so the
        // HOTween below is then the only thing rotating the wheel.
        if(playRotate == 1 || playRotate == 2)
        {
            // At 60 frames per second this turns the wheel about 8.3 degrees a frame, which is
            // less than the 20-degree window checked below, so a stopped wheel is caught within
            // one turn.
            float spinSpeed = -500 * Time.deltaTime;
            UI_Wheel.transform.Rotate(0, 0, spinSpeed);

            if(playRotate == 2)
            {
                // Each fortuneluck row is a 20-degree window, 5 degrees in from each edge of one
                // of twelve 30-degree segments, so luckyno must be 0 to 11. For luckyno 3 the stop
                // triggers once the z angle is between 95 and 115.
                if(UI_Wheel.transform.localEulerAngles.z >= fortuneluck[luckyno,0] && UI_Wheel.transform.localEulerAngles.z <= fortuneluck[luckyno,1])
                {
                    playRotate = 3;
                    // From with a relative 1000 degrees starts the rotation 1000 degrees off its
                    // current angle and eases back over 6 seconds, so the wheel slows down and
                    // comes to rest at the angle that fell inside the window.
                    Holoville.HOTween.HOTween.From(UI_Wheel.transform, 6.0f, new Holoville.HOTween.TweenParms().Prop("rotation", new Vector3(0, 0, 1000), true).Ease(EaseType.EaseOutQuart).OnComplete(btnFinish));
                }
            }
        }
    }

    /// <summary>
    /// Shows the chip icon while any free chip is left and the gem icon otherwise, then looks up
    /// the price by play count in the FORTURNWHEEL array of the CasinoInfo JSON.
    /// </summary>
    void setBetAmount()
    {
        if(GameStateManager.instance.getCasinoFreeChip() > 0)
        {
            UI_Gem.SetActive(false);
            UI_Chip.SetActive(true);
        }
        else
        {
            UI_Gem.SetActive(true);
            UI_Chip.SetActive(false);
        }

        casinoPlayCount = GameStateManager.instance.getCasinoPlayCount();
        
        var asset = (TextAsset)Resources.Load("GameInfo/CasinoInfo", typeof(TextAsset));
        var gameInfo = SimpleJSON.JSONNode.Parse(asset.text);
        // Counts above 9 reuse the last price, so the array needs at least ten entries. For
        // example, a play count of 14 reads entry 9.
        if(casinoPlayCount > 9)
        {
            casinoPlayCount = 9;        
        }

        betAmount = gameInfo["FORTURNWHEEL"][casinoPlayCount].AsInt;
        LB_PlayAmount.text = "x" + betAmount.ToString();
    }

    // PlayBTn Clicked
    public void playWheel()
    {
        // Locks the play and close buttons while the request runs. Within this method, only the
        // out-of-gem branch below unlocks them again.
        UI_Processing.SetActive(true);        
        UI_Processing.GetComponent<UIPanel>().alpha = 1.0f;
        BTN_Play.GetComponent<BoxCollider>().enabled = false;
        BTN_Close.GetComponent<BoxCollider>().enabled = false;

        // Free chips are spent before gems, and the gem balance is only checked when no chip
        // remains.
        if(GameStateManager.instance.getCasinoFreeChip() > 0)
        {
            StartCoroutine(ServerDataManager.instance.playFortuneWheelChip());
        }
        else
        {
            if(GameStateManager.instance.getGem() >= betAmount)
            {
                StartCoroutine(ServerDataManager.instance.playFortuneWheelGem());    
            }
            else
            {
                UI_Processing.SetActive(false);
                BTN_Play.GetComponent<BoxCollider>().enabled = true;
                BTN_Close.GetComponent<BoxCollider>().enabled = true;
                ShowPopupOutOfGem();
            }
        }

        SoundManager.instance.playCommonSound(2); // BTN_Confirm
    }

    /// <summary>
    /// Records the winning segment and sets state 1 so Update starts spinning. The processing
    /// overlay fades from alpha 1 to 0 over 0.3 s through setAlpha.
    /// </summary>
    public void startWheel(int luckNo)
    {
        luckyno = luckNo;
        playRotate = 1;
        iTween.ValueTo(gameObject, iTween.Hash("from", 1.0f, "to", 0.0f, "time", 0.3f, "easetype", "linear", "onupdate", "setAlpha"));

        GameObject.Find("CM_002_02A").GetComponent<CasinoManager>().setCasinoActive();
        StartCoroutine(SoundManager.instance.playPlanetSoundLoop(11, 0.1f));
        StartCoroutine(cellAnimate()); // BULB ANI
        // btnPress runs 0.1 s later to swap play for stop and clear stopBlinking. autoStop forces
        // a stop after 20 s if the player has not pressed stop.
        Invoke("btnPress", 0.1f);
        Invoke("autoStop", 20);
    }

    void autoStop()
    {
        // Only state 1 is stopped here. Setting state 2 during the slow-down (state 3) would make
        // Update start spinning the wheel again.
        if(playRotate == 1)
        {
            stopWheel();
        }
    }

    public void stopWheel()
    {
        // State 2 does not halt the wheel at once; Update keeps spinning it until its angle enters
        // the luckyno window. The stop collider is disabled so stop cannot be pressed a second
        // time.
        playRotate = 2;
        BTN_Stop.GetComponent<BoxCollider>().enabled = false;
        LB_Stop.SetActive(false);
        UI_Processing.SetActive(false);
        // Re-reads the price so the label matches the play count as it is stored now.
        setBetAmount();

        SoundManager.instance.stopPlanetSoundLoop();
        SoundManager.instance.playPlanetSound(10); // B_016_29
        StartCoroutine(SoundManager.instance.playPlanetSoundDelay(12, 1.0f));
    }

    IEnumerator cellAnimate()
    {
        blinkingBulb();
        yield return new WaitForSeconds(0.5f);
        loopIndex++;

        // Keeps re-scheduling itself every 0.5 seconds until btnFinish2 sets stopBlinking.
        if(!stopBlinking)
        {
            StartCoroutine(cellAnimate());   
        }
    }
    
    void blinkingBulb()
    {
        for(int i=0;i<UI_BulbSmall.Length;i++)
        {
            // An even loopIndex lights the small bulbs and hides the big ones, and an odd one does
            // the reverse, so the two sets alternate every 0.5 s.
            if(loopIndex%2 == 0)
            {
                UI_BulbSmall[i].SetActive(true);
            }
            else
            {
                UI_BulbSmall[i].SetActive(false);
            }
        }

        for(int j=0; j<UI_BulbBig.Length;j++)
        {
            if(loopIndex%2 == 0)
            {
                UI_BulbBig[j].SetActive(false);
            }
            else
            {
                UI_BulbBig[j].SetActive(true);
            }
        }
    }

    void btnPress()
    {
        stopBlinking = false;
        BTN_Play.SetActive(false);
        BTN_Stop.SetActive(true);
        // Play's collider was disabled in playWheel. Turning it back on here leaves the play
        // button usable when btnFinish2 shows it again.
        BTN_Play.GetComponent<BoxCollider>().enabled = true;
    }

    void btnFinish()
    {
        // btnFinish is the HOTween OnComplete callback. The 0.1 s Invoke shows the close button
        // and win popup just after the wheel settles.
        Invoke("btnFinish1", 0.1f);
    }
    void btnFinish1()
    {
        BTN_Close.GetComponent<BoxCollider>().enabled = true;
        ShowPopupWinItem();
    }

    public void btnFinish2()
    {
        BTN_Play.SetActive(true);
        BTN_Stop.SetActive(false);
        LB_Stop.SetActive(true);
        BTN_Stop.GetComponent<BoxCollider>().enabled = true;
        // Ends the cellAnimate chain once its current 0.5 s wait finishes.
        stopBlinking = true;
    }

    public void ShowPopupWinItem()
    {
        SoundManager.instance.playCommonSound(11); // PullBarWin

        GameObject Popup = (GameObject)Instantiate(Popup_WinItem);
        // The fixed name lets closeModal find and destroy this popup with GameObject.Find.
        Popup.name = "Popup_WinItem";
        Popup.transform.parent = this.transform;
        Popup.transform.localScale = Vector3.one;
        Popup.transform.localPosition = Vector3.zero;
        // The popup is given the winning segment index as its popupID.
        Popup.GetComponent<PopUpCasinoReward>().popupID = luckyno;
        // Tweening From a localScale of zero grows the popup to full size over 0.3 s.
        Holoville.HOTween.HOTween.From(Popup.transform, 0.3f, new Holoville.HOTween.TweenParms().Prop("localScale", new Vector3(0f, 0f, 0f), false).Ease(EaseType.EaseOutBack));
    }

    public void ShowPopupOutOfGem()
    {
        Modal_BG.SetActive(true);
        GameObject Popup = (GameObject)Instantiate(Popup_OutOfGem);
        Popup.name = "Popup_NoInfo";
        Popup.GetComponent<PopUpCommon>().popupID = 20;
        Popup.transform.parent = this.transform;
        Popup.transform.localScale = Vector3.one;
        Popup.transform.localPosition = Vector3.zero;
        Holoville.HOTween.HOTween.From(Popup.transform, 0.3f, new Holoville.HOTween.TweenParms().Prop("localScale", new Vector3(0f, 0f, 0f), false).Ease(EaseType.EaseOutBack));
        SoundManager.instance.playCommonSound(0);
    }

    public void ShowPopupOutOfChip()
    {
        Modal_BG.SetActive(true);
        // Uses the same prefab as the out-of-gem popup; the two differ only in popupID, 23 here
        // against 20.
        GameObject Popup = (GameObject)Instantiate(Popup_OutOfGem);
        Popup.name = "Popup_NoInfo";
        Popup.GetComponent<PopUpCommon>().popupID = 23;
        Popup.transform.parent = this.transform;
        Popup.transform.localScale = Vector3.one;
        Popup.transform.localPosition = Vector3.zero;
        Holoville.HOTween.HOTween.From(Popup.transform, 0.3f, new Holoville.HOTween.TweenParms().Prop("localScale", new Vector3(0f, 0f, 0f), false).Ease(EaseType.EaseOutBack));
        SoundManager.instance.playCommonSound(0);
    }

    public void ShowShopMenu()
    {
        PlanetGUIControl.instance.ShowShopMenu(8);
    }

    // Close Modal
    public void closeWheelUI()
    {
        SoundManager.instance.playCommonSound(0);
        Holoville.HOTween.HOTween.To(WheelContainer.transform, 0.3f, new Holoville.HOTween.TweenParms().Prop("localPosition", new Vector3(0, 1100, 0), false).Ease(EaseType.EaseInBack).Delay(0.1f));
        Guage_Gem.SetActive(false);

        // closeModal waits 0.2 s and destroys this object 0.3 s after that. This gives 0.5 s in
        // all, which outlasts the 0.1 s delay plus the 0.3 s slide above.
        StartCoroutine(closeModal());
    }

    IEnumerator closeModal()
    {
        if(GameObject.Find("Popup_WinItem"))
        {
            Destroy(GameObject.Find("Popup_WinItem"));
        }
        yield return new WaitForSeconds(0.2f);
        PlanetGUIControl.instance.popUpContainerOpen = false;
        PlanetGUIControl.instance.Planet_Modal_GUI.SetActive(false);
        PlanetGUIControl.instance.Container_HideGroup.SetActive(true);
        PlanetGUIControl.instance.Container_Guage.SetActive(true);
        PlanetGUIControl.instance.CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = true;
        Destroy(this.gameObject, 0.3f);
    }

    /// <summary>
    /// iTween's onupdate callback from startWheel. It is looked up by name, so renaming it stops
    /// the overlay fade.
    /// </summary>
    void setAlpha(float newAlpha)
    {
        UI_Processing.GetComponent<UIPanel>().alpha = newAlpha;
    }
}
