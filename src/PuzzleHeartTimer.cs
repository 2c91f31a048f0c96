using UnityEngine;

public class PuzzleHeartTimer : MonoBehaviour {
	public static PuzzleHeartTimer instance;
	public UILabel Guage_HeartTimer , Guage_HeartTimerDay ,Guage_HeartCount;
	public GameObject BTN_Buy;
    public GameObject[] UI_Day;
    public GameObject popupChargeFull;
    float timer;
	float timeNow;
	float resetTime,resetTicketTime;
	int remainedSeconds,daysSeconds,timeDiffSeconds;
	int ticketHour;
	string LB_full;

	void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start () {
		if(GameStateManager.instance.getHeartNowCount()== GameStateManager.instance.getHeartMaxCount())
		{
			GameStateManager.instance.setHeartNowTimeDiff(0);
			resetTimer(0);
		}  //end if

		if (GameStateManager.instance.getResetTime() == 0) {
			resetTime = Time.realtimeSinceStartup; GameStateManager.instance.setResetTime (resetTime);
		} else {
			resetTime = GameStateManager.instance.getResetTime ();	
		}  // end if

		instance.setRemainedSeconds();
		instance.setHeartCountLabel();
        LB_full = Language.Get("GUAGE_PUZZLHEART_FULL", "Sheet1");
        setHeartTicketInfo();
	}

	// Update is called once per frame
	void Update () {
	
		timeNow = Time.realtimeSinceStartup;

        if (ticketHour == 1 || ticketHour == 2 || ticketHour == 24 || ticketHour == 48) {
            if (daysSeconds - (int)timeNow +(int) resetTicketTime < 0) {
                setHeartGaugeNormal();
            } else {
                int temp = (int)timeNow - (int)resetTicketTime;
                Guage_HeartTimerDay.text = FormatSeconds2(daysSeconds - (int)timeNow + (int)resetTicketTime);
            } // end
        } else {
            if (remainedSeconds - (int)timeNow  + (int)resetTime < 0)  //depend on game time start when resetTime was set
            {
                int diffTime = Mathf.Abs(remainedSeconds - (int)timeNow + (int)resetTime);
                bool wasFull = GameStateManager.instance.getHeartNowCount() == GameStateManager.instance.getHeartMaxCount();
                addHeartCount(diffTime);
                resetTimer(diffTime);
                setHeartCountLabel();
                if (!wasFull && GameStateManager.instance.getHeartNowCount() == GameStateManager.instance.getHeartMaxCount()) showChargeFull();
            } // end if

            if (GameStateManager.instance.getHeartNowCount() == GameStateManager.instance.getHeartMaxCount()) {
                Guage_HeartTimer.text = LB_full;
            } else {
                Guage_HeartTimer.text = FormatSeconds(remainedSeconds - (int)timeNow + (int)resetTime);
            } // end if
        } // end 
	}
    public void setHeartTicketInfo()
    {
        if (GameStateManager.instance.getDayTicketRealTime() == 0)
        {
            resetTicketTime = Time.realtimeSinceStartup; GameStateManager.instance.setDayTicketRealTime(resetTicketTime);
        }
        else
        {
            resetTicketTime = GameStateManager.instance.getDayTicketRealTime();

        }  // end if
        ticketHour = GameStateManager.instance.getHeartDayTicket();
        timeDiffSeconds = GameStateManager.instance.getDayTicketTimeDiff();
        daysSeconds = 30 * 60 * ticketHour - timeDiffSeconds;
        UI_Day[0].SetActive(false);
        UI_Day[1].SetActive(false);
        UI_Day[2].SetActive(false);
        UI_Day[3].SetActive(false);
        if (ticketHour == 1)
        {
            BTN_Buy.SetActive(false);
            Guage_HeartCount.gameObject.SetActive(false);
            Guage_HeartTimer.gameObject.SetActive(false);
            UI_Day[0].SetActive(true);
            Guage_HeartTimerDay.gameObject.SetActive(true);
        } else if(ticketHour == 2)
        {
            BTN_Buy.SetActive(false);
            Guage_HeartCount.gameObject.SetActive(false);
            Guage_HeartTimer.gameObject.SetActive(false);
            UI_Day[1].SetActive(true);
            Guage_HeartTimerDay.gameObject.SetActive(true);
        }
        else if (ticketHour == 24)
        {
            BTN_Buy.SetActive(false);
            Guage_HeartCount.gameObject.SetActive(false);
            Guage_HeartTimer.gameObject.SetActive(false);
            UI_Day[2].SetActive(true);
            Guage_HeartTimerDay.gameObject.SetActive(true);
        }
        else if (ticketHour == 48)
        {
            BTN_Buy.SetActive(false);
            Guage_HeartCount.gameObject.SetActive(false);
            Guage_HeartTimer.gameObject.SetActive(false);
            UI_Day[3].SetActive(true);
            Guage_HeartTimerDay.gameObject.SetActive(true);
        }   else
        {
            Guage_HeartCount.gameObject.SetActive(true);
            Guage_HeartTimer.gameObject.SetActive(true);
        }  // end if
    }

    private void setHeartGaugeNormal()
    {
        ticketHour = 0;
        GameStateManager.instance.setHeartDayTicket(0);
        GameStateManager.instance.setDayTicketRealTime(0);
        BTN_Buy.SetActive(true);
        Guage_HeartCount.gameObject.SetActive(true);
        Guage_HeartTimer.gameObject.SetActive(true);
        Guage_HeartTimerDay.gameObject.SetActive(false);
        UI_Day[0].SetActive(false);
        UI_Day[1].SetActive(false);
        UI_Day[2].SetActive(false);
        UI_Day[3].SetActive(false);
    }

	string FormatSeconds(int timeLimit)
	{
		int minutes = timeLimit / 60;
		int seconds = timeLimit % 60;
		return string.Format("{0:00}:{1:00}", minutes, seconds);
	}

    string FormatSeconds2(int timeLimit)
    {
        int hour = timeLimit / 3600;
        int minutes = ((timeLimit % 3600) / 60);
        int seconds = timeLimit % 60;
        return string.Format("{0:00}:{1:00}:{2:00}",hour, minutes, seconds);
    }

	public void resetTimer(int newtimediff = 0)
	{
		remainedSeconds = 30 * 60 - newtimediff;
		resetTime = Time.realtimeSinceStartup ;  GameStateManager.instance.setResetTime (resetTime);
	}
	
	public void addHeartCount(int newtimediff = 0)
	{
		GameStateManager.instance.addHeartNowCount ();
		GameStateManager.instance.setHeartNowTimeDiff (newtimediff);
		Guage_HeartCount.text = GameStateManager.instance.getHeartNowCount ().ToString ();
        if(newtimediff <= 1) iTween.PunchScale(Guage_HeartCount.gameObject, iTween.Hash("time", 1.0f, "amount", new Vector3(1.2f, 1.2f, 1.2f)));
	}
	
	public void updateHeartCount()
	{
		Guage_HeartCount.text = GameStateManager.instance.getHeartNowCount ().ToString ();
        iTween.PunchScale(Guage_HeartCount.gameObject, iTween.Hash("time", 1.0f, "amount", new Vector3(1.2f, 1.2f, 1.2f)));
    }

	public void setRemainedSeconds()
	{
		remainedSeconds = 30 * 60 - GameStateManager.instance.getHeartNowTimeDiff () % (30 * 60) ; 
	}

	public void setHeartCountLabel()
	{
		Guage_HeartCount.text = GameStateManager.instance.getHeartNowCount ().ToString ();
	}

	// The hearts are full again: the "hearts full" popup (temp_PuzzleHeartFullCharge closes it).
	void showChargeFull()
	{
		if (GameObject.Find("PuzzleStartingUI")) GameObject.Find("PuzzleStartingUI").GetComponent<PuzzleStartUIManager>().BTN_Modal.SetActive(true);
		GameObject popup = (GameObject)Instantiate(popupChargeFull);
		popup.transform.parent = GameObject.Find("UI Root").transform;
		popup.transform.localScale = Vector3.one;
		popup.transform.localPosition = Vector3.zero;
	}

	public void useHeartOne()
	{
		if(GameStateManager.instance.getHeartNowCount () == GameStateManager.instance.getHeartMaxCount())
		{
			resetTimer(0);
			GameStateManager.instance.setHeartNowTimeDiff (0);
		}  //end if
	
		GameStateManager.instance.setHeartNowCount (GameStateManager.instance.getHeartNowCount () - 1);	
		
		setHeartCountLabel();

		
	}


}
