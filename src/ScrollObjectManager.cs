/*
 * Runs one puzzle map screen. On start it picks the title and landmark-name labels for the current
 * language, then adds friend portrait frames after a short wait. Callers use showLandmarkObject to
 * set which landmarks, names, dots and bonus objects are visible for a level, and showMyLandmark
 * to play the reveal of a newly reached landmark. All three use puzzleMapID and puzzleMapRange, so
 * a map covers levels (puzzleMapID - 1) * 20 + 1 through puzzleMapID * 20. Start seeds
 * overtakeFriendInfo, and showFriendLevel fills it in.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;

public class ScrollObjectManager : MonoBehaviour {

    public GameObject carrierObject;
    public GameObject carrierArrow;

    public GameObject[] carrierMovePoints;
    public GameObject[] carrierLandmarkPoints;    
    public GameObject[] LandmarkObjects;
    public GameObject[] PassportsAfterLM;
    public GameObject[] bonusObject;

    public int puzzleMapID = 1;
    /// <summary>
    /// Levels per map. With puzzleMapID 3, showFriendLevel keeps levels 41 to 60, and
    /// showLandmarkObject grants that map's bonus from level 60.
    /// </summary>
    private int puzzleMapRange = 20;

    private Dictionary<string, int> friendLevel = new Dictionary<string, int>();
    private Dictionary<string, string[]> friendInfo = new Dictionary<string, string[]>();

    /// <summary>
    /// Five slots. Slot 0 starts as "_" and slot 2 holds the player's puzzle level. When a friend
    /// one level below the player is shown, slots 0 and 1 take that friend's info entries 0 and 1,
    /// slot 3 takes the friend's key, and slot 4 takes entry 2.
    /// </summary>
    public string[] overtakeFriendInfo;

    public GameObject[] UI_Title;
    public UILabel[] UI_LMName;

	void Start () {

        // Only the title whose index equals the current language stays active. If the language
        // index is past the end of the array, every title is hidden.
        for (int i = 0; i < UI_Title.Length; i++)
        {
            if (GameStateManager.instance.getLang() == i)
            {
                UI_Title[i].SetActive(true);
            }
            else
            {
                UI_Title[i].SetActive(false);
            }
        }

        TextAsset bindata;
        bindata = (TextAsset)Resources.Load("GameInfo/LandmarkDecoName", typeof(TextAsset));
        var N1 = JSON.Parse(bindata.text);

        // Remaps the game's language index to the column order of the name table. Language 2 reads
        // column 3, and any unlisted language falls back to column 1.
        var ChosenLanguange = 1;
        if (GameStateManager.instance.getLang() == 0)
        {
            ChosenLanguange = 1;
        }
        else if (GameStateManager.instance.getLang() == 1)
        {
            ChosenLanguange = 0;
        }
        else if (GameStateManager.instance.getLang() == 2)
        {
            ChosenLanguange = 3;
        }
        else if (GameStateManager.instance.getLang() == 3)
        {
            ChosenLanguange = 4;
        }
        else if (GameStateManager.instance.getLang() == 4)
        {
            ChosenLanguange = 2;
        }
        else
        {
            ChosenLanguange = 1;
        }
        string LandmarkName = "LM_" + puzzleMapID.ToString("D3");
        // Fills four labels from zero-padded keys; puzzleMapID 1 with i 0 gives "LM_001_01".
        for (int i = 0; i < 4; i++)
        {
            LandmarkName = "LM_" + puzzleMapID.ToString("D3");
            LandmarkName = LandmarkName + "_" + (i + 1).ToString("D2");
            UI_LMName[i].text = N1[LandmarkName][ChosenLanguange].Value;
        }

        // Seeded before the coroutine starts, because showFriendLevel tests slot 0 against "_".
        overtakeFriendInfo = new string[] { "_", string.Empty, GameStateManager.instance.getMyPuzzleLevel().ToString(), string.Empty, string.Empty };

        StartCoroutine(showFriendLevel());
	}

    /// <summary>
    /// Sets landmark visibility for LevelID; level 100 shows every landmark and every bonus object.
    /// With moveAnimate the index is one lower, so a landmark just reached stays hidden for
    /// showMyLandmark to reveal. For example, LevelID 10 gives index 9, and 9 / 5 = 1, so landmark
    /// 0 is shown and only landmark 1's name appears. Without moveAnimate, 10 / 5 = 2 shows
    /// landmarks 0 and 1.
    /// </summary>
    public void showLandmarkObject(int LevelID, bool moveAnimate)
    {
        int myLandmarkIndex = LevelID;

        if (moveAnimate)
        {
            myLandmarkIndex = myLandmarkIndex - 1;
        }

        for(int i = 0; i < LandmarkObjects.Length; i++)
        {
            if (LevelID == 100)
            {
                LandmarkObjects[i].GetComponent<LMAnimManager>().LandmarkObjectA.SetActive(true);
                LandmarkObjects[i].GetComponent<LMAnimManager>().LandmarkName.SetActive(true);
                LandmarkObjects[i].GetComponent<LMAnimManager>().setLandmarkDot(true);
                continue;
            }

            if (myLandmarkIndex / 5 > i)
            {
                LandmarkObjects[i].GetComponent<LMAnimManager>().LandmarkObjectA.SetActive(true);
                LandmarkObjects[i].GetComponent<LMAnimManager>().LandmarkName.SetActive(true);
                LandmarkObjects[i].GetComponent<LMAnimManager>().setLandmarkDot(true);
            }
            else
            {
                LandmarkObjects[i].GetComponent<LMAnimManager>().LandmarkObjectA.SetActive(false);
                LandmarkObjects[i].GetComponent<LMAnimManager>().setLandmarkDot(false);
                if (myLandmarkIndex / 5 == i)
                {
                    LandmarkObjects[i].GetComponent<LMAnimManager>().LandmarkName.SetActive(true);
                }
                else
                {
                    LandmarkObjects[i].GetComponent<LMAnimManager>().LandmarkName.SetActive(false);
                } 
            }            
        }

        // Bonus objects are only activated here, never hidden. When animating, the threshold level
        // itself is left out (LevelID > 5 rather than >= 5), so showMyLandmark can pass that bonus
        // to the animation. Map 1's third bonus is switched on only when not animating.
        if (LevelID == 100)
        {
            for (int i = 0; i < bonusObject.Length; i++)
            {
                bonusObject[i].SetActive(true);
            }
        }
        else if (puzzleMapID == 1) 
        {
            if (moveAnimate)
            {
                if (LevelID > 5)
                {
                    bonusObject[0].SetActive(true);
                }
                if (LevelID > 10)
                {
                    bonusObject[0].SetActive(true);
                    bonusObject[1].SetActive(true);
                }
            }
            else
            {
                if (LevelID >= 5)
                {
                    bonusObject[0].SetActive(true);
                }
                if (LevelID >= 10)
                {
                    bonusObject[1].SetActive(true);
                }
                if (LevelID >= 20)
                {
                    bonusObject[2].SetActive(true);
                }
            }
        }
        else if (puzzleMapID == 2)
        {
            if (moveAnimate)
            {
                if (LevelID > 10)
                {
                    bonusObject[0].SetActive(true);
                }
            }
            else
            {
                if (LevelID >= 10)
                {
                    bonusObject[0].SetActive(true);
                }
                if (LevelID >= 20)
                {
                    bonusObject[1].SetActive(true);
                }
            }
        }
        else if (LevelID >= puzzleMapRange * puzzleMapID)
        {
            if (!moveAnimate)
            {
                bonusObject[0].SetActive(true);
            }
        }
    }
    
    /// <summary>
    /// Waits delay seconds, then animates landmark LevelID / 5 - 1, so level 10 animates landmark 1
    /// and level 7 animates landmark 0. LevelID must be at least 5 to give a valid index. Milestone
    /// levels pass their bonus object to animateNewLevel; other levels pass null.
    /// </summary>
    public IEnumerator showMyLandmark(int LevelID, float delay = 0f)
    {
        yield return new WaitForSeconds(delay);
        int myLandmarkIndex = LevelID / 5 - 1;

        if (puzzleMapID == 1)
        {
            if (LevelID == 5)
            {
                StartCoroutine(LandmarkObjects[myLandmarkIndex].GetComponent<LMAnimManager>().animateNewLevel(0.1f, bonusObject[0]));
            }
            else if (LevelID == 10)
            {
                StartCoroutine(LandmarkObjects[myLandmarkIndex].GetComponent<LMAnimManager>().animateNewLevel(0.1f, bonusObject[1]));
            }
            else if (LevelID == 20)
            {
                StartCoroutine(LandmarkObjects[myLandmarkIndex].GetComponent<LMAnimManager>().animateNewLevel(0.1f, bonusObject[2]));
            }
            else
            {
                StartCoroutine(LandmarkObjects[myLandmarkIndex].GetComponent<LMAnimManager>().animateNewLevel(0.1f, null));
            }
        }
        else if (puzzleMapID == 2)
        {
            if (LevelID == 10)
            {
                StartCoroutine(LandmarkObjects[myLandmarkIndex].GetComponent<LMAnimManager>().animateNewLevel(0.1f, bonusObject[0]));
            }
            else if (LevelID == 20)
            {
                StartCoroutine(LandmarkObjects[myLandmarkIndex].GetComponent<LMAnimManager>().animateNewLevel(0.1f, bonusObject[1]));
            }
            else
            {
                StartCoroutine(LandmarkObjects[myLandmarkIndex].GetComponent<LMAnimManager>().animateNewLevel(0.1f, null));
            }
        }
        else
        {
            // On later maps, only a level that is a multiple of 20 carries the bonus.
            if (LevelID % puzzleMapRange == 0)
            {
                StartCoroutine(LandmarkObjects[myLandmarkIndex].GetComponent<LMAnimManager>().animateNewLevel(0.1f, bonusObject[0]));
            }
            else
            {
                StartCoroutine(LandmarkObjects[myLandmarkIndex].GetComponent<LMAnimManager>().animateNewLevel(0.1f, null));
            }
        }
    }

    /// <summary>
    /// Puts a portrait frame under the passport of each friend whose level falls on this map.
    /// Friends are visited in ascending level order, so equal levels come together, and the 0.15
    /// second wait happens before any frame is built.
    /// </summary>
    public IEnumerator showFriendLevel()
    {
        friendLevel = GameStateManager.instance.getFriendLevel();
        friendInfo = GameStateManager.instance.getFriendInfo();
        List<KeyValuePair<string, int>> friendLevelSorted = friendLevel.OrderBy(kv => kv.Value).ToList();

        int i = 0;
        int prevMapID = puzzleMapID - 1;
        int friendLevelDup = 0;
        int dupCount = 0;

        yield return new WaitForSeconds(0.15f);

        foreach (KeyValuePair<string, int> kvp  in friendLevelSorted)
        {
            int friendLevelVal = kvp.Value;
            // Levels above 100 count as 100, so those friends land on passport 100 when it is on
            // this map.
            if (friendLevelVal > 100) { friendLevelVal = 100; }

            // Skips friends on other maps (map 2 keeps levels 21 to 40). It also skips a fourth or
            // later friend on the same level, because dupCount is already 2 by then.
            if (friendLevelVal <= (prevMapID * puzzleMapRange) || (friendLevelVal > (puzzleMapID * puzzleMapRange)) || (dupCount > 1 && friendLevelDup == friendLevelVal))
            {
                continue;
            }
            GameObject refFriendFrame = Instantiate(MapGUIControl.instance.friendFrameNguiPrefab) as GameObject;
            refFriendFrame.name = "friendFrame" + friendLevelVal.ToString("");
            // The parent passport is found by name; level 7 gives "PassportPrefab007".
            refFriendFrame.transform.parent = GameObject.Find("PassportPrefab" + friendLevelVal.ToString("D3")).transform;
            refFriendFrame.transform.localScale = Vector3.one;
            refFriendFrame.transform.localEulerAngles = Vector3.zero;
            // Stacks up to three frames per level. The first frame sits at x -10 and resets
            // dupCount. The second, at x 15, creates the first frame's two-slot dupFrames array
            // and is drawn above the third, which sits at x 40. The first frame is looked up by
            // its unsuffixed name, so it has to exist before its duplicates, which the ascending
            // sort ensures.
            if (friendLevelDup == friendLevelVal)
            {
                refFriendFrame.name = "friendFrame" + friendLevelVal.ToString("") + "_" + dupCount;
                GameObject firstFrame = GameObject.Find("friendFrame" + friendLevelVal.ToString(""));
                if (dupCount == 0)
                {
                    firstFrame.GetComponent<FriendFrameNguiManager>().dupFrames = new GameObject[2];
                    firstFrame.GetComponent<FriendFrameNguiManager>().dupFrames[0] = refFriendFrame;
                    refFriendFrame.GetComponent<UISprite>().depth = 14;
                    refFriendFrame.GetComponent<FriendFrameNguiManager>().friendProfileImgN.GetComponent<UITexture>().depth = 13;
                    refFriendFrame.transform.localPosition = new Vector3(15, -225, 0);
                }
                else
                {
                    firstFrame.GetComponent<FriendFrameNguiManager>().dupFrames[1] = refFriendFrame;
                    refFriendFrame.GetComponent<UISprite>().depth = 12;
                    refFriendFrame.GetComponent<FriendFrameNguiManager>().friendProfileImgN.GetComponent<UITexture>().depth = 11;
                    refFriendFrame.transform.localPosition = new Vector3(40, -225, 0);
                }
                dupCount++;
            }
            else
            {
                refFriendFrame.transform.localPosition = new Vector3(-10, -225, 0);
                dupCount = 0;
            }
            refFriendFrame.GetComponent<FriendFrameNguiManager>().friendProfileImgN.url = friendInfo[kvp.Key][1];
            refFriendFrame.GetComponent<FriendFrameNguiManager>().friendProfileImgN.showImgProfile();

            // Keeps only the first matching friend, since slot 0 stops being "_" once it has been
            // filled with another value.
            if (overtakeFriendInfo[0] == "_" && friendLevelVal == (GameStateManager.instance.getMyPuzzleLevel() - 1))
            {
                overtakeFriendInfo[0] = friendInfo[kvp.Key][0];
                overtakeFriendInfo[1] = friendInfo[kvp.Key][1];
                overtakeFriendInfo[3] = kvp.Key;
                overtakeFriendInfo[4] = friendInfo[kvp.Key][2];
            }

            // Remembered so the next friend with the same level is recognised as a duplicate.
            friendLevelDup = friendLevelVal;
            i++;
        }
    }
}
