/*
 * Runs a step-by-step tutorial over a puzzle level. At start it reads the level from
 * GameStateManager, picks a left or center character layout, fills the tutorial labels and spawns
 * a modal overlay and an animated pointing finger under the "Column Manager" or "UIBG" objects.
 * The current overlay and finger are held in Temp_Modal and Temp_Finger, which destoryTutorial
 * destroys before it either starts a second step for some levels or ends the tutorial. stepCount
 * records which step a multi-step level is on, so destoryTutorial has to be called once per
 * finished step. When no step is left, the pause button collider is restored, the game modal is
 * hidden, isTutorial is cleared and this object removes itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class TutorialPuzzleController : MonoBehaviour
{
    public GameObject Tut_Character;
    public GameObject Tut_Character2;
    public GameObject Tut_Bubble1;
    public GameObject Tut_Bubble2;
    public UILabel Tut_Text1;
    public UILabel Tut_Text2;
    public UILabel Tut_Text3;
    public UILabel LB_BTNConfirm;
    public GameObject BG_Fruit;
    public GameObject BTN_Next;
    public GameObject UI_Finger;
    public GameObject UI_Finger2;
    public GameObject[] UI_Items;
    public GameObject[] UI_Obstacles;
    public GameObject BG_Modal;
    public GameObject Puzzle_Modal;
    /// <summary>
    /// Taken from Tut_Text2 in Start; turned off for every left-layout level and turned back on by
    /// goNextBTN or moveFingerNext when the second text is shown.
    /// </summary>
    private TypewriterEffect Tut_Typewriter2;
    /// <summary>
    /// Latest finger instance; each spawn overwrites it, so destoryTutorial only destroys the most
    /// recent one.
    /// </summary>
    internal GameObject Temp_Finger;
    /// <summary>
    /// Latest overlay instance; like Temp_Finger, each spawn overwrites it.
    /// </summary>
    internal GameObject Temp_Modal;
    /// <summary>
    /// Read once in Start; it selects the layout, the setTutorialInfo case and the follow-up branch
    /// in destoryTutorial.
    /// </summary>
    internal int puzzle_level = 0;
    /// <summary>
    /// Step of a multi-step level. Levels 2, 3, 6, 12 and 15 go from 0 to 1 on the first
    /// destoryTutorial call, and the second call ends the tutorial. Level 201 starts at 1, drops to
    /// 0, then moveFingerNext raises it to 2, so its third call ends it.
    /// </summary>
    internal int stepCount = 0;

    void Start()
    {
        LB_BTNConfirm.text = Language.Get("T_CONFIRM2", "Sheet1");

        BTN_Next.SetActive(false);

        // All three labels are cleared before any case fills them, so a label that a level does
        // not use stays blank.
        Tut_Text1.text = string.Empty;
        Tut_Text2.text = string.Empty;
        Tut_Text3.text = string.Empty;

        Tut_Typewriter2 = Tut_Text2.gameObject.GetComponent<TypewriterEffect>();

        puzzle_level = GameStateManager.instance.getMyPuzzleStartAt();
        // Six levels use the center pair Tut_Character2 and Tut_Bubble2. Every other level uses
        // the left pair, including levels with no case in setTutorialInfo, which still get the
        // slide-in animation.
        if (puzzle_level == 4 || puzzle_level == 11 || puzzle_level == 13 || puzzle_level == 19 || puzzle_level == 23 || puzzle_level == 25)
        {
            Tut_Character.SetActive(false);
            Tut_Bubble1.SetActive(false);
            StartCoroutine(startTutrialCenter(puzzle_level));
        }
        else
        {
            Tut_Character2.SetActive(false);
            Tut_Bubble2.SetActive(false);
            
            StartCoroutine(startTutrialLeft(puzzle_level));
        }

    }


    /// <summary>
    /// Fills in the level's step, then slides Tut_Character and Tut_Bubble1 onto the screen. The
    /// character starts at 0.3 s, the bubble lands at about 1.3 s, and the game modal appears at
    /// 0.8 s.
    /// </summary>
    public IEnumerator startTutrialLeft(int level)
    {
        setTutorialInfo(level);

        if (level == 1) {
            // Level 1 fades BG_Modal's panel from 0 to 1 over 0.5 s through setAlpha; goNextBTN
            // later fades it back down.
            iTween.ValueTo(this.gameObject, iTween.Hash("from", 0.0f, "to", 1f, "time", 0.5f, "easetype", "linear", "onupdate", "setAlpha"));
        }

        Tut_Typewriter2.enabled = false;

        yield return new WaitForSeconds(0.3f);

        HOTween.To(Tut_Character.transform, 0.5f, new TweenParms().Prop("localPosition", new Vector3(-985f, -665f, 0.0f)).Ease(EaseType.EaseOutBack));
        HOTween.To(Tut_Bubble1.transform, 0.7f, new TweenParms().Prop("localPosition", new Vector3(-600f, -285f, 0.0f)).Ease(EaseType.EaseOutBounce).Delay(0.3f));

        yield return new WaitForSeconds(0.5f);

        // For most left levels, the Game_Modal shown here at 0.8 s is hidden again at 1.5 s by
        // moveFingerStart, which setTutorialInfo started at time 0. Level 1 keeps it visible until
        // goNextBTN runs moveFinger1.
        PuzzleGUIControl.instance.Game_Modal.SetActive(true);
    }

    /// <summary>
    /// Follows the same sequence as the left layout with a shorter lead-in: the tweens start after
    /// 0.03 s and the game modal appears at about 0.83 s.
    /// </summary>
    public IEnumerator startTutrialCenter(int level)
    {
        setTutorialInfo(level);

        yield return new WaitForSeconds(0.03f);

        HOTween.To(Tut_Character2.transform, 0.4f, new TweenParms().Prop("localPosition", new Vector3(-180f, -762f, 0.0f)).Ease(EaseType.EaseOutBack));
        HOTween.To(Tut_Bubble2.transform, 0.7f, new TweenParms().Prop("localPosition", new Vector3(-545f, -379f, 0.0f)).Ease(EaseType.EaseOutBounce).Delay(0.2f));

        yield return new WaitForSeconds(0.8f);

        // Level 4 hides this again in moveTutCenterBack at 1 s. The item levels leave it up until
        // the final branch of destoryTutorial.
        PuzzleGUIControl.instance.Game_Modal.SetActive(true);
    }

    /// <summary>
    /// Fills the labels and shows the props for one level, then starts that level's
    /// overlay-and-finger coroutine; a level with no case gets nothing here. Two-label levels show
    /// Tut_Text1 first and preload Tut_Text2, which moveFingerNext reveals in the second step.
    /// One-label levels show Tut_Text2 directly, and center levels write only Tut_Text3.
    /// </summary>
    public void setTutorialInfo(int level)
    {
        switch (level)
        {
            case 1:
                Tut_Text1.gameObject.SetActive(false); Tut_Text2.gameObject.SetActive(true);
                Tut_Text2.text = Language.Get("TUT_P1_1", "Sheet4");
                // Level 1 gets no finger here; it waits for BTN_Next, whose handler goNextBTN
                // shows the second text and the finger.
                BTN_Next.SetActive(true);
                break;

            case 2:
                Tut_Text1.gameObject.SetActive(true); Tut_Text2.gameObject.SetActive(false);
                Tut_Text1.text = Language.Get("TUT_P2_1", "Sheet4");
                Tut_Text2.text = Language.Get("TUT_P2_2", "Sheet4");
                BG_Fruit.SetActive(true);
                UI_Items[1].SetActive(true);
                // Arguments are the overlay x and y, then the finger's start x and y, then its end
                // x and y, all in the local space of Column Manager.
                StartCoroutine(moveFingerStart(0.66f, -1.94f, 0.98f, -2.36f, 0.32f, -2.36f));
                break;

            case 3:
                Tut_Text1.gameObject.SetActive(true); Tut_Text2.gameObject.SetActive(false);
                Tut_Text1.text = Language.Get("TUT_P3_1", "Sheet4");
                Tut_Text2.text = Language.Get("TUT_P3_2", "Sheet4");
                BG_Fruit.SetActive(true);
                UI_Items[2].SetActive(true);
                StartCoroutine(moveFingerStart(-2.64f, -1.94f, -2.33f, -2.36f, -1.56f, -2.36f));
                break;

            case 4:
                Tut_Text3.text = Language.Get("TUT_P4", "Sheet4");
                // Level 4 only shows its text and then moves the center character back off screen,
                // with no overlay or finger.
                StartCoroutine(moveTutCenterBack());
                break;

            case 5:
                Tut_Text1.gameObject.SetActive(false); Tut_Text2.gameObject.SetActive(true);
                Tut_Text2.text = Language.Get("TUT_P5", "Sheet4");
                StartCoroutine(moveFingerStart(0f, -3.24f, 0.42f, -3.64f, 0.42f, -2.94f));
                break;

            case 6:
                Tut_Text1.gameObject.SetActive(true); Tut_Text2.gameObject.SetActive(false);
                Tut_Text1.text = Language.Get("TUT_P6_1", "Sheet4");
                Tut_Text2.text = Language.Get("TUT_P6_2", "Sheet4");
                BG_Fruit.SetActive(true);
                UI_Items[3].SetActive(true);
                StartCoroutine(moveFingerStart(0f, -1.3f, 0.42f, -1.7f, 0.42f, -2.37f));
                break;

            case 7:
                Tut_Text1.gameObject.SetActive(false); Tut_Text2.gameObject.SetActive(true);
                Tut_Text2.text = Language.Get("TUT_P7", "Sheet4");
                UI_Obstacles[0].SetActive(true);
                StartCoroutine(moveFingerStart(0f, -2.58f, 0.42f, -2.92f, 0.42f, -3.62f));
                break;

            case 11:
                Tut_Text3.text = Language.Get("TUT_P11", "Sheet4");
                // Item levels place a still finger in UIBG's local space with no overlay; these
                // values are on a much larger scale than the Column Manager ones.
                StartCoroutine(moveFingerItem(-1.5f, -295f));
                break;

            case 12:
                Tut_Text1.gameObject.SetActive(true); Tut_Text2.gameObject.SetActive(false);
                Tut_Text1.text = Language.Get("TUT_P12_1", "Sheet4");
                Tut_Text2.text = Language.Get("TUT_P12_2", "Sheet4");
                BG_Fruit.SetActive(true);
                UI_Items[4].SetActive(true);
                StartCoroutine(moveFingerStart(0.68f, -1.94f, 1.08f, -2.37f, 0.28f, -2.37f));
                break;

            case 13:
                Tut_Text3.text = Language.Get("TUT_P13", "Sheet4");
                StartCoroutine(moveFingerItem(142f, -280f));
                break;

            case 15:
                Tut_Text1.gameObject.SetActive(true); Tut_Text2.gameObject.SetActive(false);
                Tut_Text1.text = Language.Get("TUT_P15_1", "Sheet4");
                Tut_Text2.text = Language.Get("TUT_P15_2", "Sheet4");
                BG_Fruit.SetActive(true);
                UI_Items[5].SetActive(true);
                StartCoroutine(moveFingerStart(0.33f, -3.24f, 0.72f, -3.64f, 0.72f, -2.84f));
                break;

            case 16:
                // Levels 16 and 17 set stepCount to 1, but destoryTutorial has no branch for them,
                // so their first call ends the tutorial.
                stepCount = 1;
                Tut_Text1.gameObject.SetActive(false); Tut_Text2.gameObject.SetActive(true);
                Tut_Text2.text = Language.Get("TUT_P16", "Sheet4");
                StartCoroutine(moveFingerStart(0f, -2.58f, 0.42f, -3.02f, 1.03f, -3.02f));
                break;

            case 17:
                stepCount = 1;
                Tut_Text1.gameObject.SetActive(false); Tut_Text2.gameObject.SetActive(true);
                Tut_Text2.text = Language.Get("TUT_P17", "Sheet4");
                StartCoroutine(moveFingerStart(0f, -2.58f, 0.42f, -3.02f, 1.03f, -3.02f));
                break;

            case 19:
                Tut_Text3.text = Language.Get("TUT_P19", "Sheet4");
                StartCoroutine(moveFingerItem(-8f, -420f));
                break;

            case 21:
                Tut_Text1.gameObject.SetActive(false); Tut_Text2.gameObject.SetActive(true);
                Tut_Text2.text = Language.Get("TUT_P21", "Sheet4");
                UI_Obstacles[1].SetActive(true);
                StartCoroutine(moveFingerStart(0f, -2.58f, 0.34f, -3.02f, 1.08f, -3.02f));
                break;

            case 23:
                Tut_Text3.text = Language.Get("TUT_P23", "Sheet4");
                StartCoroutine(moveFingerItem(145f, -420f));
                break;

            case 25:
                Tut_Text3.text = Language.Get("TUT_P25", "Sheet4");
                StartCoroutine(moveFingerItem(-8f, -560f));
                break;

            case 28:
                Tut_Text1.gameObject.SetActive(false); Tut_Text2.gameObject.SetActive(true);
                Tut_Text2.text = Language.Get("TUT_P28", "Sheet4");
                StartCoroutine(moveFingerStart(-0.66f, -3.9f, -0.32f, -4.28f, 0.44f, -4.28f));
                break;

            case 41:
                Tut_Text1.gameObject.SetActive(false); Tut_Text2.gameObject.SetActive(true);
                Tut_Text2.text = Language.Get("TUT_P41", "Sheet4");
                UI_Obstacles[2].SetActive(true);
                StartCoroutine(moveFingerStart(2f, -2.6f, 2.32f, -3.02f, 1.62f, -3.02f));
                break;

            case 81:
                Tut_Text1.gameObject.SetActive(false); Tut_Text2.gameObject.SetActive(true);
                Tut_Text2.text = Language.Get("TUT_P81", "Sheet4");
                UI_Obstacles[3].SetActive(true);
                StartCoroutine(moveFingerStart(1.33f, 0f, 1.72f, -0.38f, 1.72f, -1.02f));
                break;

            case 101:
                Tut_Text1.gameObject.SetActive(false); Tut_Text2.gameObject.SetActive(true);
                Tut_Text2.text = Language.Get("TUT_P101", "Sheet4");
                UI_Obstacles[4].SetActive(true);
                StartCoroutine(moveFingerStart(1.32f, -1.3f, 1.72f, -1.68f, 2.34f, -1.68f));
                break;

            case 201:
                // Level 201 starts at 1 because that is the value the 201 branch of
                // destoryTutorial checks for.
                stepCount = 1;
                Tut_Text1.gameObject.SetActive(false); Tut_Text2.gameObject.SetActive(true);
                Tut_Text2.text = Language.Get("TUT_P201_1", "Sheet4");
                // UI_Obstacles is indexed up to 5 here, and UI_Items up to 5 for level 15, so both
                // arrays need at least six entries.
                UI_Obstacles[5].SetActive(true);
                StartCoroutine(moveFingerStart(0f, -1.3f, 0.34f, -1.68f, 0.34f, -2.42f));
                break;
        }
    }

    public void showGoBTN()
    {
        BTN_Next.SetActive(true);
    }

    /// <summary>
    /// Handles BTN_Next; only level 1 responds. It fades BG_Modal down to 0.05 over 0.3 s, swaps in
    /// the second text, hides the button, re-enables the typewriter and then starts moveFinger1.
    /// </summary>
    public void goNextBTN()
    {
        if (puzzle_level == 1)
        {
            iTween.ValueTo(this.gameObject, iTween.Hash("from", 1f, "to", 0.05f, "time", 0.3f, "easetype", "linear", "onupdate", "setAlpha"));
            Tut_Text2.text = Language.Get("TUT_P1_2", "Sheet4");
            BTN_Next.SetActive(false);
            Tut_Typewriter2.enabled = true;

            StartCoroutine(moveFinger1());
        }
    }

    /// <summary>
    /// Level 1's version of moveFingerStart with fixed positions. It hides Game_Modal right away
    /// instead of after the wait, and it spawns the finger 0.5 s later.
    /// </summary>
    public IEnumerator moveFinger1()
    {

        Temp_Modal = (GameObject)GameObject.Instantiate(Puzzle_Modal);
        // GameObject.Find runs on every spawn; if no active object is named Column Manager, it
        // returns null and this assignment throws.
        Temp_Modal.transform.parent = GameObject.Find("Column Manager").transform;
        // Assigning transform.parent keeps the world scale, so the local scale is reset to one to
        // match the parent's space.
        Temp_Modal.transform.localScale = Vector3.one;
        Temp_Modal.transform.localPosition = new Vector3(-1.32f, -0.64f, 0);

        PuzzleGUIControl.instance.Game_Modal.SetActive(false);

        yield return new WaitForSeconds(0.5f);

        Temp_Finger = (GameObject)GameObject.Instantiate(UI_Finger);
        Temp_Finger.transform.parent = GameObject.Find("Column Manager").transform;
        Temp_Finger.transform.localScale = Vector3.one;
        Temp_Finger.transform.localPosition = new Vector3(-1.2f, -1.1f, 0);
        // The finger slides from its start point to its end point over 0.9 s after a 0.2 s delay,
        // then jumps back to the start, repeating up to 200 times.
        HOTween.To(Temp_Finger.transform, 0.9f, new TweenParms().Prop("localPosition", new Vector3(-0.32f, -1.1f, 0.0f)).Delay(0.2f).Ease(EaseType.EaseOutSine).Loops(200, LoopType.Restart));

    }

    /// <summary>
    /// First step of a finger level. The overlay appears at once; after 1.5 s the game modal is
    /// hidden and the finger is spawned and looped.
    /// </summary>
    public IEnumerator moveFingerStart(float modalX, float modalY, float fingerX1, float fingerY1, float fingerX2, float fingerY2)
    {
        Temp_Modal = (GameObject)GameObject.Instantiate(Puzzle_Modal);
        Temp_Modal.transform.parent = GameObject.Find("Column Manager").transform;
        Temp_Modal.transform.localScale = Vector3.one;
        Temp_Modal.transform.localPosition = new Vector3(modalX, modalY, 0);

        yield return new WaitForSeconds(1.5f);

        PuzzleGUIControl.instance.Game_Modal.SetActive(false);

        Temp_Finger = (GameObject)GameObject.Instantiate(UI_Finger);
        Temp_Finger.transform.parent = GameObject.Find("Column Manager").transform;
        Temp_Finger.transform.localScale = Vector3.one;
        Temp_Finger.transform.localPosition = new Vector3(fingerX1, fingerY1, 0);
        HOTween.To(Temp_Finger.transform, 0.9f, new TweenParms().Prop("localPosition", new Vector3(fingerX2, fingerY2, 0.0f)).Delay(0.2f).Ease(EaseType.EaseOutSine).Loops(200, LoopType.Restart));
    }

    /// <summary>
    /// Second step, started by destoryTutorial. It hides the fruit background, shows Tut_Text2 with
    /// its typewriter, places a new overlay and spawns the finger after delay seconds (1 by
    /// default, 2 for levels 15 and 201).
    /// </summary>
    public IEnumerator moveFingerNext(float modalX, float modalY, float fingerX1, float fingerY1, float fingerX2, float fingerY2, float delay = 1.0f)
    {
        BG_Fruit.SetActive(false);
        Tut_Text2.gameObject.SetActive(true);
        Tut_Typewriter2.enabled = true;

        Temp_Modal = (GameObject)GameObject.Instantiate(Puzzle_Modal);
        Temp_Modal.transform.parent = GameObject.Find("Column Manager").transform;
        Temp_Modal.transform.localScale = Vector3.one;
        Temp_Modal.transform.localPosition = new Vector3(modalX, modalY, 0);

        yield return new WaitForSeconds(delay);

        Temp_Finger = (GameObject)GameObject.Instantiate(UI_Finger);
        Temp_Finger.transform.parent = GameObject.Find("Column Manager").transform;
        Temp_Finger.transform.localScale = Vector3.one;
        Temp_Finger.transform.localPosition = new Vector3(fingerX1, fingerY1, 0);
        HOTween.To(Temp_Finger.transform, 0.9f, new TweenParms().Prop("localPosition", new Vector3(fingerX2, fingerY2, 0.0f)).Delay(0.2f).Ease(EaseType.EaseOutSine).Loops(200, LoopType.Restart));

        // Only level 201 reaches this with stepCount 0, since destoryTutorial reset it just
        // before; setting it to 2 means no branch matches on the next call, so that call ends the
        // tutorial.
        if (puzzle_level == 201 && stepCount == 0)
        {
            stepCount = 2;
        }
            
    }

    /// <summary>
    /// After 1.5 s, this turns off the pause button's collider, hides BG_Modal and spawns
    /// UI_Finger2 under UIBG, rotated 115 degrees. There is no tween and no overlay, and only the
    /// final branch of destoryTutorial turns the collider back on.
    /// </summary>
    public IEnumerator moveFingerItem(float fingerX, float fingerY)
    {
        yield return new WaitForSeconds(1.5f);
        PuzzleGUIControl.instance.BTN_Pause.GetComponent<BoxCollider>().enabled = false;
        BG_Modal.SetActive(false);
        Temp_Finger = (GameObject)GameObject.Instantiate(UI_Finger2);
        Temp_Finger.transform.parent = GameObject.Find("UIBG").transform;
        Temp_Finger.transform.localScale = Vector3.one;
        Temp_Finger.transform.localPosition = new Vector3(fingerX, fingerY, 0);
        Temp_Finger.transform.localEulerAngles = new Vector3(0, 0, 115f);
    }

    /// <summary>
    /// Level 4 timing: Game_Modal is hidden 1 s after the start, and at 2.5 s the bubble slides off
    /// to the left while the character drops out of view 0.2 s later.
    /// </summary>
    public IEnumerator moveTutCenterBack()
    {
        yield return new WaitForSeconds(1.0f);

        PuzzleGUIControl.instance.Game_Modal.SetActive(false);

        yield return new WaitForSeconds(1.5f);

        HOTween.To(Tut_Bubble2.transform, 0.5f, new TweenParms().Prop("localPosition", new Vector3(-1500f, -379f, 0.0f)).Ease(EaseType.EaseInBack));
        HOTween.To(Tut_Character2.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(-160f, -1400f, 0.0f)).Ease(EaseType.EaseOutBack).Delay(0.2f));

    }

    /// <summary>
    /// Ends the current step by destroying the latest finger and overlay. For the levels listed
    /// below, it then starts the second step and moves stepCount on; otherwise it tears down the
    /// whole tutorial.
    /// </summary>
    public void destoryTutorial()
    {
        Destroy(Temp_Finger);
        Destroy(Temp_Modal);

        if (puzzle_level == 2 && stepCount == 0)
        {
            stepCount = 1;
            StartCoroutine(moveFingerNext(0, -2.59f, 0.32f, -2.95f, 0.32f, -3.62f));
        }
        else if (puzzle_level == 3 && stepCount == 0)
        {
            stepCount = 1;
            StartCoroutine(moveFingerNext(-1.98f, -1.95f, -1.64f, -2.38f, -0.96f, -2.38f));
        }
        else if (puzzle_level == 6 && stepCount == 0)
        {
            stepCount = 1;
            StartCoroutine(moveFingerNext(0, -1.94f, 0.26f, -2.37f, 1.04f, -2.37f));
        }
        else if (puzzle_level == 12 && stepCount == 0)
        {
            stepCount = 1;
            StartCoroutine(moveFingerNext(-0.65f, -3.22f, -0.36f, -3.66f, 0.38f, -3.66f));
        }
        else if (puzzle_level == 15 && stepCount == 0)
        {
            stepCount = 1;
            StartCoroutine(moveFingerNext(-0.31f, -3.26f, 0.0f, -3.66f, 0.72f, -3.66f, 2f));
        }
        else if (puzzle_level == 201 && stepCount == 1)
        {
            stepCount = 0;
            // Tut_Text2 and its typewriter are switched off while the second text is swapped in;
            // moveFingerNext switches both back on.
            Tut_Text2.gameObject.SetActive(false);
            Tut_Typewriter2.enabled = false;
            Tut_Text2.text = Language.Get("TUT_P201_2", "Sheet4");
            StartCoroutine(moveFingerNext(-1.31f, -1.95f, -1.0f, -2.37f, -0.36f, -2.37f, 2f));
        }
        else
        {

            // Final teardown: hides the game modal, turns the pause collider back on and clears
            // the tutorial flag before this object goes.
            PuzzleGUIControl.instance.Game_Modal.SetActive(false);
            PuzzleGUIControl.instance.BTN_Pause.GetComponent<BoxCollider>().enabled = true;

            PuzzleGUIControl.instance.isTutorial = false;

            // The object is removed 0.1 s later rather than at the end of this frame.
            Destroy(this.gameObject, 0.1f);
        }
    }

    /// <summary>
    /// iTween calls this by name through onupdate with each tweened value, so renaming it breaks
    /// the level 1 fades; the value becomes the alpha of the UIPanel on BG_Modal.
    /// </summary>
    private void setAlpha(float newAlpha)
    {
        BG_Modal.GetComponent<UIPanel>().alpha = newAlpha;
    }

}
