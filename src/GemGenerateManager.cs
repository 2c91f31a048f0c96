/*
 * Places collectible gems on the planet's move path and animates the gem counter on the GUI.
 * initGems must run first, because it caches the polar grid and path positions that generateGems
 * uses. It reads the saved tile string, sorts tiles below the player's sector into five count
 * groups and nine position lists, and spawns backlog gems for groups whose elapsed time is long
 * enough. It then tops up random gems per level. getUniqueTile and getUniqueRnd share usedVal, so
 * within one initGems pass they avoid reusing path slots. updateGemCount and updateGemGauge push
 * changes into GameStateManager and tween the displayed number.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Holoville.HOTween;

public class GemGenerateManager : MonoBehaviour {
    /// <summary>
    /// Set in Awake. Other scripts reach this manager through it, so only one should exist per
    /// scene.
    /// </summary>
    public static GemGenerateManager instance;

    /// <summary>
    /// Prefab arrays chosen by generateGems' gemType (0 to 4) and indexed by gem level, so each
    /// array needs an entry for every level passed in.
    /// </summary>
    public GameObject[] GemType1;
    public GameObject[] GemType2;
    public GameObject[] GemType3;
    public GameObject[] GemType4;
    public GameObject[] GemType5;

    public GameObject gemContainer;
    public GameObject gemGetEffect;

    private GFPolarGrid grid;
    private CharacterMovePath planetMovePath;
    private Vector3[] pathPosition;
    /// <summary>
    /// Path indices already handed out during the current initGems pass. It is cleared at the start
    /// of each pass.
    /// </summary>
    private List<int> usedVal = new List<int>();
    private int myPlanetSector;

    /// <summary>
    /// Tile sector positions bucketed by tile type. Lists 1 and 2 belong to group 0, 3 and 4 to
    /// group 1, 5 and 6 to group 2, 7 and 9 to group 3, and 8 to group 4, matching getUniqueTile's
    /// pairing.
    /// </summary>
    private List<int> gemTilePosition1 = new List<int>();
    private List<int> gemTilePosition2 = new List<int>();
    private List<int> gemTilePosition3 = new List<int>();
    private List<int> gemTilePosition4 = new List<int>();
    private List<int> gemTilePosition5 = new List<int>();
    private List<int> gemTilePosition6 = new List<int>();
    private List<int> gemTilePosition7 = new List<int>();
    private List<int> gemTilePosition8 = new List<int>();
    private List<int> gemTilePosition9 = new List<int>();

    /// <summary>
    /// Tile count per group 0 to 4. It drives how many backlog gems each group may spawn.
    /// </summary>
    private int[] gemTileCount = new int[5];
    /// <summary>
    /// Per group 0 to 3, true means the next pick in getUniqueTile takes the second list of the
    /// pair. Each pick flips the flag, so when both lists have tiles the picks alternate.
    /// </summary>
    private bool[] tileNextMajority = new[] {true, true, true, true};

    private void Awake() {
        instance = this;
    }
        
    /// <summary>
    /// Rebuilds all placement state and spawns gems. Call this after LandmarkManager, the
    /// CharacterMovePath object and GameStateManager are ready.
    /// </summary>
    public void initGems() {
        grid = LandmarkManager.instance.PolarGrid.GetComponent<GFPolarGrid>();
        planetMovePath = GameObject.Find("CharacterMovePath").GetComponent<CharacterMovePath>();
        pathPosition = planetMovePath.pathPosition;

        int gemLevel = 0;
        myPlanetSector = GameStateManager.instance.getMyPlanetSector();

        // Resets every piece of per-pass state, so calling initGems again does not stack counts or
        // positions from an earlier pass.
        usedVal.Clear();
        Array.Clear(gemTileCount, 0, gemTileCount.Length);
        gemTilePosition1.Clear();
        gemTilePosition2.Clear();
        gemTilePosition3.Clear();
        gemTilePosition4.Clear();
        gemTilePosition5.Clear();
        gemTilePosition6.Clear();
        gemTilePosition7.Clear();
        gemTilePosition8.Clear();
        gemTilePosition9.Clear();

        // The tile data is comma-separated "type:sector" pairs. A value of "-" or a blank string
        // means there are no tiles.
        string[] allTile = GameStateManager.instance.getTileData().Split(',');
        if (GameStateManager.instance.getTileData() == "-" || GameStateManager.instance.getTileData().Trim() == string.Empty) {
            allTile = new string[0];
        }

        for(int i=0; i<allTile.Length; i++){
            string[] tileData = allTile[i].Split(':');
            // Entries not split into exactly two parts are skipped.
            if (tileData.Length == 2)
            {
                // Only tiles at least two sectors behind the player's sector count, and types 0
                // and 1 are ignored. For example, with sector 10 a tile at 8 counts and a tile at
                // 9 does not. The sector is parsed as a float and truncated when stored.
                if (myPlanetSector - 2 >= float.Parse(tileData[1])
                    && int.Parse(tileData[0]) != 0 && int.Parse(tileData[0]) != 1) {

                    if (int.Parse(tileData[0]) == 2) {
                        gemTileCount[0]++;
                        gemTilePosition1.Add((int)float.Parse(tileData[1]));
                    }
                    else if (int.Parse(tileData[0]) == 3){
                        gemTileCount[0]++;
                        gemTilePosition2.Add((int)float.Parse(tileData[1]));
                    }
                    else if (int.Parse(tileData[0]) == 4){
                        gemTileCount[1]++;
                        gemTilePosition3.Add((int)float.Parse(tileData[1]));
                    }
                    else if (int.Parse(tileData[0]) == 5){
                        gemTileCount[1]++;
                        gemTilePosition4.Add((int)float.Parse(tileData[1]));
                    }
                    else if (int.Parse(tileData[0]) == 6){
                        gemTileCount[2]++;
                        gemTilePosition5.Add((int)float.Parse(tileData[1]));
                    }
                    else if (int.Parse(tileData[0]) == 7){
                        gemTileCount[2]++;
                        gemTilePosition6.Add((int)float.Parse(tileData[1]));
                    }
                    else if (int.Parse(tileData[0]) == 8){
                        gemTileCount[3]++;
                        gemTilePosition7.Add((int)float.Parse(tileData[1]));
                    }
                    else if (int.Parse(tileData[0]) == 9){
                        gemTileCount[4]++;
                        gemTilePosition8.Add((int)float.Parse(tileData[1]));
                    }
                    else if (int.Parse(tileData[0]) == 10){                        
                        gemTileCount[3]++;
                        gemTilePosition9.Add((int)float.Parse(tileData[1]));
                    }
                    else if (int.Parse(tileData[0]) == 11){
                        gemTileCount[2]++;
                        gemTilePosition6.Add((int)float.Parse(tileData[1]));
                    }
                    else if (int.Parse(tileData[0]) == 12){
                        gemTileCount[3]++;
                        gemTilePosition7.Add((int)float.Parse(tileData[1]));
                    }
                    else if (int.Parse(tileData[0]) == 13){
                        gemTileCount[3]++;
                        gemTilePosition9.Add((int)float.Parse(tileData[1]));
                    }
                    else if (int.Parse(tileData[0]) == 14){
                        gemTileCount[4]++;
                        gemTilePosition8.Add((int)float.Parse(tileData[1]));
                    }
                    else{
                        gemTileCount[0]++;
                        gemTilePosition1.Add((int)float.Parse(tileData[1]));
                    }
                }
            }
        }

        // Start each pair on the larger list; a tie starts on the second list. For example, 2
        // tiles in list 1 and 5 in list 2 give true, so the first pick comes from list 2.
        if(gemTilePosition1.Count <= gemTilePosition2.Count){
            tileNextMajority[0] = true;
        } else {
            tileNextMajority[0] = false;
        }

        if(gemTilePosition3.Count <= gemTilePosition4.Count){
            tileNextMajority[1] = true;
        } else {
            tileNextMajority[1] = false;
        }

        if(gemTilePosition5.Count <= gemTilePosition6.Count){
            tileNextMajority[2] = true;
        } else {
            tileNextMajority[2] = false;
        }

        if(gemTilePosition7.Count <= gemTilePosition9.Count){
            tileNextMajority[3] = true;
        } else {
            tileNextMajority[3] = false;
        }

        // Picks the level band whose half-open range [gemSectorLevel[i], gemSectorLevel[i+1])
        // contains the sector. If no band matches, the level stays 0.
        for (int i = 0; i < AppConfig.gemSectorLevel.Length-1; i++) {
            if (myPlanetSector >= AppConfig.gemSectorLevel[i] &&
                myPlanetSector < AppConfig.gemSectorLevel[i + 1]) {
                gemLevel = i;
            }
        }

        //add missing background tile gem
        int timeDiff = 0;
        int extraSeconds = 0;

        // Backlog pass: for each group with tiles, it spawns gems for every two-hour period that
        // has passed since the last collection of the group's gem type.
        for (int j = 0; j <= 4; j++) {
            if (gemTileCount[j] > 0) {
                // The number of slots grows by one for every three tiles. For example, 1 to 2
                // tiles give 1 slot and 4 tiles give 2.
                int maxGem = (gemTileCount[j] / 3) + 1;

                // Maps the group to the gem type used for spawning and the type used for the time
                // lookup. Group 4 shares group 1's values.
                int tileType = 1;
                int gemType = 3;
                if (j == 0) {
                    tileType = 1;
                    gemType = 3;
                }
                else if (j == 1) {
                    tileType = 2;
                    gemType = 4;
                }
                else if (j == 2) {
                    tileType = 3;
                    gemType = 5;
                }
                else if (j == 3) {
                    tileType = 4;
                    gemType = 6;
                }
                else if (j == 4) {
                    tileType = 2;
                    gemType = 4;
                }

                timeDiff = GameStateManager.instance.getGemGetTimeDiff(gemType);
                if (gemTileCount[j] > 0) {
                    int ccounter = 0;
                    // Each higher tile type adds 300 seconds of head start to the elapsed time.
                    int tileTimeDiff = 300 * (tileType - 1);
                    int rnd = UnityEngine.Random.Range(0, 1);
                    for (int i = 0; i < maxGem; i++) {
                        // Slot i opens only once the total passes (i+1) times 7200 seconds, and
                        // the excess chooses the level. For example, tileType 2 with timeDiff 9000
                        // gives 9300, and slot 0 has 2100 seconds of excess. That falls in the 30
                        // to 60 minute band, so a level 0 gem spawns. Slot 1 needs more than 14400
                        // and is skipped.
                        if ((timeDiff + tileTimeDiff) > ((3600*2) * (i+1))) {
                            extraSeconds = (tileTimeDiff + timeDiff) - ((3600*2) * (i+1));
                            if(extraSeconds >= (60*30) && extraSeconds < (60*60)){
                                generateGems(tileType, 0, getUniqueTile(j,(rnd + i)%2));
                                // Records the spawned level, so the random pass below spawns that
                                // many fewer gems of this level.
                                GameStateManager.instance.addGemGetCount(0);
                            } else if(extraSeconds >= (60*60) && extraSeconds < (60*60*2)){
                                generateGems(tileType, 1, getUniqueTile(j,(rnd + i)%2));
                                GameStateManager.instance.addGemGetCount(1);
                            } else if(extraSeconds >= (60*60*2)){
                                if (ccounter % 3 == 0)
                                {
                                    if (gemTileCount[j] == 1)
                                    {
                                        generateGems(tileType, 0, getUniqueTile(j, (rnd + i) % 2));
                                        GameStateManager.instance.addGemGetCount(2);
                                    }
                                    else if (gemTileCount[j] == 2)
                                    {
                                        generateGems(tileType, 1, getUniqueTile(j, (rnd + i) % 2));
                                        GameStateManager.instance.addGemGetCount(2);
                                    }
                                    else if (gemTileCount[j] >= 3)
                                    {
                                        generateGems(tileType, 2, getUniqueTile(j, (rnd + i) % 2));
                                        GameStateManager.instance.addGemGetCount(2);
                                    }
                                } else if (ccounter % 3 == 1) {
                                    generateGems(tileType, 1, getUniqueTile(j,(rnd + i)%2));
                                    GameStateManager.instance.addGemGetCount(1);
                                } else if (ccounter % 3 == 2) {
                                    generateGems(tileType, 0, getUniqueTile(j,(rnd + i)%2));
                                    GameStateManager.instance.addGemGetCount(0); 
                                }
                                ccounter++;
                            }
                        }
                    }
                }
            }
        }

        //random gem
        for (int i = 0; i < 3; i++) {
            // Random pass: for each level 0 to 2, it spawns the configured count for the current
            // band minus the gems already recorded for that level. If the recorded count is as
            // large or larger, the loop does not run.
            for (int j = 0; j < (AppConfig.gemGenerateCount[gemLevel,i] - GameStateManager.instance.getGemGetCount(i)); j++)
            {
                // Random gems use prefab set 0 and a path index from 1 up to myPlanetSector - 2,
                // because the integer Random.Range excludes its upper bound.
                generateGems(0, i, getUniqueRnd(1,myPlanetSector-1));
            }
        }
    }

    /// <summary>
    /// Picks a path index near a tile of the given group and records it in usedVal. oddeven only
    /// decides which list of the pair is used when both lists of that pair are empty.
    /// </summary>
    private int getUniqueTile(int tIndex, int oddeven = 0) {
        List<int> gemTilePosition = new List<int>();
        if(tIndex == 0) {
            if (gemTilePosition1.Count > 0 && gemTilePosition2.Count > 0)
            {
                if (tileNextMajority[0])
                {
                    gemTilePosition = gemTilePosition2;
                    tileNextMajority[0] = false;
                }
                else {
                    gemTilePosition = gemTilePosition1;
                    tileNextMajority[0] = true;
                }
            }
            else if (gemTilePosition1.Count > 0 && gemTilePosition2.Count == 0) {
                gemTilePosition = gemTilePosition1;
            }
            else if (gemTilePosition1.Count == 0 && gemTilePosition2.Count > 0) {
                gemTilePosition = gemTilePosition2;
            }
            else {
                if (oddeven == 0)
                {
                    gemTilePosition = gemTilePosition1;
                }
                else {
                    gemTilePosition = gemTilePosition2;
                }
            }
        }
        else if(tIndex == 1) {
            if (gemTilePosition3.Count > 0 && gemTilePosition4.Count > 0)
            {
                if (tileNextMajority[1])
                {
                    gemTilePosition = gemTilePosition4;
                    tileNextMajority[1] = false;
                }
                else {
                    gemTilePosition = gemTilePosition3;
                    tileNextMajority[1] = true;
                }
            }
            else if (gemTilePosition3.Count > 0 && gemTilePosition4.Count == 0) {
                gemTilePosition = gemTilePosition3;
            }
            else if (gemTilePosition3.Count == 0 && gemTilePosition4.Count > 0) {
                gemTilePosition = gemTilePosition4;
            }
            else {
                if (oddeven == 0)
                {
                    gemTilePosition = gemTilePosition3;
                }
                else {
                    gemTilePosition = gemTilePosition4;
                }
            }
        }
        else if(tIndex == 2) {
            if (gemTilePosition5.Count > 0 && gemTilePosition6.Count > 0)
            {
                if (tileNextMajority[2])
                {
                    gemTilePosition = gemTilePosition6;
                    tileNextMajority[2] = false;
                }
                else {
                    gemTilePosition = gemTilePosition5;
                    tileNextMajority[2] = true;
                }
            }
            else if (gemTilePosition5.Count > 0 && gemTilePosition6.Count == 0) {
                gemTilePosition = gemTilePosition5;
            }
            else if (gemTilePosition5.Count == 0 && gemTilePosition6.Count > 0) {
                gemTilePosition = gemTilePosition6;
            }
            else {
                if (oddeven == 0)
                {
                    gemTilePosition = gemTilePosition5;
                }
                else {
                    gemTilePosition = gemTilePosition6;
                }
            }
        }
        else if (tIndex == 3) {
            if (gemTilePosition7.Count > 0 && gemTilePosition9.Count > 0)
            {
                if (tileNextMajority[3])
                {
                    gemTilePosition = gemTilePosition9;
                    tileNextMajority[3] = false;
                }
                else {
                    gemTilePosition = gemTilePosition7;
                    tileNextMajority[3] = true;
                }
            }
            else if (gemTilePosition7.Count > 0 && gemTilePosition9.Count == 0) {
                gemTilePosition = gemTilePosition7;
            }
            else if (gemTilePosition7.Count == 0 && gemTilePosition9.Count > 0) {
                gemTilePosition = gemTilePosition9;
            }
            else {
                if (oddeven == 0)
                {
                    gemTilePosition = gemTilePosition7;
                }
                else {
                    gemTilePosition = gemTilePosition9;
                }
            }
           
        }
        else if (tIndex == 4) {
            // Group 4 has a single list, so no alternation applies.
            gemTilePosition = gemTilePosition8;
        }

        int index = UnityEngine.Random.Range(0, gemTilePosition.Count);
        // Adds 0 or 1 to the tile's sector, so the gem can sit on the tile or just after it.
        int curVal = gemTilePosition[index] + UnityEngine.Random.Range (0, 2);

        // Keeps the result below the player's sector. For example, with sector 6, a tile at 5 plus
        // 1 gives 6, which becomes 5.
        if (curVal >= myPlanetSector) {
            curVal--;
        }

        // If the value is already taken, it redraws up to usedVal.Count times. A redrawn value is
        // the bare tile position, without the offset or the sector cap.
        for (int i = 0; i < usedVal.Count; i++) {
            if (usedVal.Contains(curVal)) {
                index = UnityEngine.Random.Range(0, gemTilePosition.Count);
                curVal = gemTilePosition[index];
            }
        }

        usedVal.Add(curVal);
        return curVal;
    }

    /// <summary>
    /// Draws an integer in [min, max) and redraws up to usedVal.Count times while it collides with
    /// a used index, then records it.
    /// </summary>
    private int getUniqueRnd(int min, int max) {
        int curVal = UnityEngine.Random.Range(min,max);
        for (int i = 0; i < usedVal.Count; i++) {
            if (usedVal.Contains(curVal)) {
                curVal = UnityEngine.Random.Range(min,max);
            }
        }

        usedVal.Add(curVal);
        return curVal;
    }


    /// <summary>
    /// gemType selects a prefab array and gemLevel indexes into it. position is an index into the
    /// cached path positions, so initGems must have run first.
    /// </summary>
    public void generateGems(int gemType, int gemLevel, int position) {
        GameObject[] GemTypes = new GameObject[3];
        if (gemType == 0)
        {
            GemTypes = GemType1;
        }
        else if (gemType == 1)
        {
            GemTypes = GemType2;
        }
        else if (gemType == 2)
        {
            GemTypes = GemType3;
        }
        else if (gemType == 3)
        {
            GemTypes = GemType4;
        }
        else if (gemType == 4)
        {
            GemTypes = GemType5;
        }

        GameObject go = (GameObject)Instantiate(GemTypes[gemLevel]);
        // Parents the gem under the container, then places it on the path and lets the polar grid
        // rotate it to match the surface at that point.
        go.transform.parent = gemContainer.transform;
        go.transform.position = pathPosition[position];

        grid.RotateTransform(go.transform);
    }

    /// <summary>
    /// Animates the label from the caller's old count to the current stored total, for when the
    /// total was changed elsewhere.
    /// </summary>
    public void updateGemGauge(int fromCount) {
        int toCount = GameStateManager.instance.getGem();
        increaseGemCount(fromCount, toCount);
    }

    /// <summary>
    /// Adds the configured value for this type and level to the stored total, then animates the
    /// label from the old total to the new one.
    /// </summary>
    public void updateGemCount(int type, int level) {
        int fromCount = GameStateManager.instance.getGem();
        int newGemValue = AppConfig.gemTypeVal[type, level];
        GameStateManager.instance.addGem(newGemValue);
        int toCount = GameStateManager.instance.getGem();
        increaseGemCount(fromCount, toCount);
    }

    private void increaseGemCount(float fromAmount, float fillAmount) {
        // iTween calls setGemCountIncrease by name on each update for 0.2 seconds, so renaming
        // that method breaks the counting. Meanwhile HOTween pops the label from scale 1.2 back to
        // its current scale after 0.05 seconds.
        iTween.ValueTo(gameObject, iTween.Hash("from", fromAmount, "to", fillAmount, "time", 0.2f, "easetype", iTween.EaseType.linear, "onupdate", "setGemCountIncrease"));
        HOTween.From(PlanetGUIControl.instance.GemGauge_LBCount.transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(1.2f, 1.2f, 1.2f)).Ease(EaseType.EaseInOutBack).Delay(0.05f));
    }

    private void setGemCountIncrease(float newNumber) {
        // "N0" rounds to a whole number with group separators; for example, 1234.6 shows as 1,235
        // under an English culture.
        PlanetGUIControl.instance.GemGauge_LBCount.text = newNumber.ToString("N0");
    }
}
