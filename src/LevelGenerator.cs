/*
 * Builds a level from a semicolon-separated text grid. It picks the level file from a saved play
 * order, turns each cell into obstacle prefabs on a seven-column layout scaled to the camera
 * width, and paints shared materials from a theme palette. Start sizes the layout from the camera
 * and fixes the level order, then calls CreateLevel, which loads the grid, sets colors, spawns
 * obstacles and finally sets the player color; destroyLevel removes spawned objects and repeats
 * that build. The static gameOverLine is shared with HoleTrigger, and colorSwapDif shifts every
 * obstacle color index and flips at color-swap cells.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class LevelGenerator : MonoBehaviour
{
    // prefabs.
    public GameObject[] obstacles;
    public GameObject[] fracturedObstacles;
    public PlayerController playerController;
    public GameObject finishLine;

    // important variables.
    public static int gameOverLine;
    public string levelNumber;
    public int data_column_length; // this can be changed
    /// <summary>
    /// Rows climbed in the best attempt, counted as data_column_length minus the row where the
    /// player was lost; 0 hides the best-height marker.
    /// </summary>
    public int bestHeight;
    public int playerColorIndex;
    private Color playerColor = Color.white;

    // data and sizes.
    private int regularCount = 7; // can't change this without changing scene
    public float gap_width;
    private float startPos_x;
    private float step;
    private float total_width;
    private float screen_width;
    private float startPos_y;
    private float obs_width;
    private float camHeight;
    private int data_line_length;
    /// <summary>
    /// Indexed [row, column]. Row 0 and column 0 are read only for settings; obstacles come from
    /// index 1 on.
    /// </summary>
    public string[,] data;
    public string[] levelOrder;

    // environment
    public Material[] materials;
    public Material floorMaterial;
    public Material holeMaterial;
    public PhysicMaterial[] physMats;

    // cleaning process
    public List<GameObject> allObstacles;
    private List<Color> themeColors;
    /// <summary>
    /// colorSwapDif is added to every obstacle color index and set to 2 minus itself at each
    /// color-swap cell, so 0 and 2 alternate. offset centers wider grids on the seven columns.
    /// </summary>
    private int currentLevel, offset, colorSwapDif;
    private string currentTheme;

    /// <summary>
    /// Orthographic size is half the view height, so the width is 2 × size × aspect; e.g. size 5 at
    /// aspect 0.5625 gives 5.625. Both sizes must be set, and levelOrder filled, before CreateLevel
    /// lays out and indexes the level.
    /// </summary>
    public void Start()
    {
        // find the base for obstacle generation
        camHeight = GameManager.instance.cameraController.mainCam.orthographicSize;
        screen_width = GameManager.instance.cameraController.mainCam.orthographicSize * 2 * GameManager.instance.cameraController.mainCam.aspect;

        SortLevels();

        // create first level
        CreateLevel();
        GameManager.instance.FirstLaunchProcess();
    }

    /// <summary>
    /// Only advances the saved level; the next CreateLevel reads it.
    /// </summary>
    public void OnLevelButtonClick()
    {
        SaveLoadManager.increaseLevel();
    }

    /// <summary>
    /// Each version string is turned into an integer digit by digit, e.g. "119" gives 1·100 + 1·10
    /// + 9 = 119. With these literals the condition holds (110 ≤ 119), so the stored order is
    /// written before being read back into levelOrder. Any exception from the save is ignored.
    /// </summary>
    private void SortLevels()
    {
        // sort and keep the levels
        string last_version = "114";
        string modify_version = "110";
        string actual_version = "119";
        int last_version_int = 0, modify_version_int = 0, actual_version_int = 0;
        for (int i = 0; i < last_version.Length; i++)
        {
            last_version_int += last_version.Substring(i, 1).ToInt("last version") * 10.ToPowerOf((last_version.Length - 1) - i);
        }
        for (int i = 0; i < modify_version.Length; i++)
        {
            modify_version_int += modify_version.Substring(i, 1).ToInt("modify version") * 10.ToPowerOf((modify_version.Length - 1) - i);
        }
        for (int i = 0; i < actual_version.Length; i++)
        {   
            actual_version_int += actual_version.Substring(i, 1).ToInt("actual version") * 10.ToPowerOf((actual_version.Length - 1) - i);
        }
        if (last_version_int == actual_version_int || modify_version_int <= actual_version_int) {
            try
            {
                SaveLoadManager.setLevelOrder("700,701,702,200,705,703,704,211,706,708,707,221,709,712,710,202,715,716,717,212,711,718,719,222,720,713,721,203,722,723,714,213,726,727,729,223,724,725,728,204,730,731,732,214,733,734,735,224,737,736,738,205,739,740,741,215,742,743,744,225,759,745,746,206,747,748,757,216,749,750,751,226,752,760,753,207,754,755,756,217,758,761,762,227,764,765,766,208,768,769,767,218,770,772,774,228,775,776,777,209,778,779,781,219,804,795,798,229,782,799,800,210,803,805,784,220,806,807,808,809,789,812,815,780,783,785,786,790,791,801,787,802,810,811,813,788,814,792,794,797,793,796");
            }
            catch { }
        }
        levelOrder = SaveLoadManager.getLevelOrder().TrimSplit(',');
    }

    /// <summary>
    /// Picks a random scheme id once per saved level and reuses it when the same level is rebuilt.
    /// themeColors is then built from a comma list of hex colors, and the fixed four-color list
    /// replaces it if fewer than four come out.
    /// </summary>
    private void ParseColors(string no)
    {
        string[] colorSchemes;
        try
        { // colorschemes: 01 should be id of bg-1 as the first color scheme
            colorSchemes = "01,02,03,04,05,06,07,08,09,10,11,12,13,14,15,16,17,18".TrimSplit(',');
        }
        catch { 
            colorSchemes = "01,02,03,04,05".TrimSplit(',');
        }

        if (currentLevel != SaveLoadManager.getLevel())
        {
            currentLevel = SaveLoadManager.getLevel();
            no = colorSchemes[Random.Range(0, colorSchemes.Length)];
            currentTheme = no;
        }
        else
        {
            no = currentTheme;
        }
        themeColors = new List<Color>();

        // find theme colors
        // take the color here
        string colors;
        try
        {
            colors = "#FFFFFF,#232323,#FFE533,#E50607";
        }
        catch { 
            colors = "#FFFFFF,#FF3714,#2E294E,#11191B";
        }

        if(BuildManager.isBuildModeActive)
        {
            colors = "#FFFFFF,#232323,#FFE533,#E50607";
        }

        string[] colorArray = colors.Length > 0 ? colors.TrimSplit(',') : "#FFFFFF,#FF3714,#2E294E,#11191B".TrimSplit(',');
        foreach (string color in colorArray)
        {
            themeColors.Add(color.ToColor());
        }

        if (themeColors.Count < 4)
        {
            themeColors.Clear();
            colorArray = "#FFFFFF,#FF3714,#2E294E,#11191B".TrimSplit(',');
            foreach (string color in colorArray)
            {
                themeColors.Add(color.ToColor());
            }
        }

        // With four colors, Count > 5 is false, so materials 2 and 3 reuse colors 1 and 0.
        materials[0].color = themeColors[0];
        materials[1].color = themeColors[1];

        if (themeColors.Count > 5)
        {
            materials[2].color = themeColors[2];
            materials[3].color = themeColors[3];
        }
        else
        {
            materials[2].color = themeColors[1];
            materials[3].color = themeColors[0];
        }
        // i is Count rounded down to an even number. With four colors i = 4, so the floor, hole
        // and materials[5] gradients use color 3 for both ends and the background uses color 2.
        // With five colors, _Color1 gets color 3 and _Color2 gets color 4.
        int i = (themeColors.Count/2)*2;
        floorMaterial.SetColor("_Color2", themeColors[themeColors.Count - 1]);
        floorMaterial.SetColor("_Color1", themeColors[i - 1]);
        holeMaterial.SetColor("_Color2", themeColors[themeColors.Count - 1]);
        holeMaterial.SetColor("_Color1", themeColors[i - 1]);
        materials[5].SetColor("_Color2", themeColors[themeColors.Count - 1]);
        materials[5].SetColor("_Color1", themeColors[i - 1]);
        GameManager.instance.cameraController.mainCam.backgroundColor = themeColors[i-2];
    }

    /// <summary>
    /// Maps the 1-based saved level into levelOrder with wraparound: level 1 uses the first entry,
    /// and the level one past the list length starts over at the first. setPlayerColor must run
    /// after ParseColors, which fills themeColors, and after createObstacles, which leaves
    /// colorSwapDif in its final state.
    /// </summary>
    public void CreateLevel()
    {
        // check for the obstacle structure
        int oldLevelIndex = SaveLoadManager.getLevel();
        int levelIndex = (oldLevelIndex - 1) % levelOrder.Length;
        allObstacles = new List<GameObject>();
        allObstacles.Clear();

        // check for the level
        levelNumber = levelOrder[levelIndex];

        if (levelNumber == string.Empty)
        {
            levelNumber = "700";
        }

        GameManager.instance.uiManager.setLevelTexts(oldLevelIndex);
        // set text data according to scrum data and create level.
        data = getTextData(levelNumber);
        // parse colors
        ParseColors("01");
        
        // create level
        createObstacles(data);

        // for ColorSwap and to check if it is possible to fall back back to old code.
        setPlayerColor(data[0, 0]);

        // set best height percentage
        GameManager.instance.uiManager.percentage = (int)(bestHeight * 100.00f / data_column_length + 0.001f);
    }

    /// <summary>
    /// Devices where getHighEndDevice() is 0 try the "l" file first and fall back to the "_" file.
    /// If neither loads, it keeps drawing random levels 700 to 738 until one loads (the int
    /// Random.Range upper bound is exclusive), and overwrites levelNumber with the level used.
    /// </summary>
    private string GetLevelFromResources(string levelNo)
    {
        string ldev = "_";
        if (SaveLoadManager.getHighEndDevice() == 0)
        {
            ldev = "l";
        }
        // find level text
        TextAsset text = Resources.Load("Levels/" + ldev + levelNo, typeof(TextAsset)) as TextAsset;
        if(ldev == "l" && text == null)
        {
            text = Resources.Load("Levels/_" + levelNo, typeof(TextAsset)) as TextAsset;
        }

        while (text == null)
        {
            levelNumber = Random.Range(700, 739).ToString("000");
            text = Resources.Load("Levels/_" + levelNumber, typeof(TextAsset)) as TextAsset;
        }

        return text.text;
    }

    /// <summary>
    /// Rows come from TrimSplit on newline and cells from TrimSplit on ';'. The column count is
    /// taken from the first row, so every row needs at least that many cells. Null or empty cells
    /// are stored as string.Empty, so later Trim calls get a string. In build mode
    /// BuildManager.csvText is read instead.
    /// </summary>
    private string[,] getTextData(string level)
    {
        // text file
        string[] line_data = (!BuildManager.isBuildModeActive ? GetLevelFromResources(level) : BuildManager.csvText).TrimSplit('\n');
        int line_count = line_data.Length;
        int line_length = line_data[0].TrimSplit(';').Length;
        string[,] dataValues = new string[line_count, line_length];
        for (int j = 0; j < line_count; j++)
        {
            string[] line_values = line_data[j].TrimSplit(';');
            for (int k = 0; k < line_length; k++)
            {
                if (!string.IsNullOrEmpty(line_values[k]))
                {
                    dataValues[j, k] = line_values[k];
                }
                else
                {
                    dataValues[j, k] = string.Empty;
                }
            }
        }
        return dataValues;
    }

    /// <summary>
    /// Obstacles take 7/8 of the width and gaps the rest, each split seven ways, so step is
    /// screen_width / 7. E.g. screen_width 7 gives obs_width 0.875, gap_width 0.125, step 1 and
    /// startPos_x = 0.5 - 3 = -2.5.
    /// </summary>
    private void createObstacles(string[,] data)
    {
        // calculate essentials for level alignment
        data_line_length = data.GetLength(1) - 1;
        data_column_length = data.GetLength(0); // row

        total_width = screen_width / 8 * 7;
        obs_width = total_width / regularCount;
        gap_width = (screen_width - total_width) / regularCount;
        offset = (data_line_length - regularCount) / 2;
        step = gap_width + obs_width;

        // calculate start position
        startPos_x = step / 2;
        startPos_x -= step * (regularCount / 2);
        startPos_y = camHeight;
        // Rows stack downward from startPos_y. A normal build starts at camHeight + rows × step; a
        // continue starts at camHeight + (gameOverLine + 2) × step, which puts row gameOverLine 3
        // steps above camHeight.
        startPos_y += GameManager.isContinueUsed ? (gameOverLine + 2) * step : data_column_length * step;

        // place finish line
        placeFinishLine();
        AdjustPlatform();

        // actually the 19th there
        data_line_length ++;

        Debug.Log(gameOverLine + "     " + data_column_length + "     best " + bestHeight);
        // A normal build creates every row from 1 to rows - 1. A continue creates only rows 1 to
        // gameOverLine - 1.
        if (!GameManager.isContinueUsed)
        {
            gameOverLine = data_column_length;
        }

        // The second character of header cell [0,4] seeds colorSwapDif. It must be set before the
        // row loop, which adds it to colors and flips it.
        colorSwapDif = data[0, 4].Substring(1, 1).ToInt("Initial colorSwapDif in CSV: " + levelNumber);
        
        // create levels
        string csvTypeString = data[1, 0];
        for (int j = 1; j < (gameOverLine); j++)
        {
            if (!GameManager.isContinueUsed || j < data_column_length)
            {
                CreateObstaclesOnALine(j, int.Parse(csvTypeString.Substring(1)));
                // 25, 50, 75 lines
                if (j == data_column_length / 4)
                {
                    GameManager.instance.uiManager.set75LineHeight(startPos_y - (j - 0.5f) * step, screen_width / 2);
                }
                else if (j == 2 * data_column_length / 4)
                {
                    GameManager.instance.uiManager.set50LineHeight(startPos_y - (j - 0.5f) * step, screen_width / 2);
                }
                else if (j == 3 * data_column_length / 4)
                {
                    GameManager.instance.uiManager.set25LineHeight(startPos_y - (j - 0.5f) * step, screen_width / 2);
                }

                // Matches HoleTrigger's bestHeight = rows - gameOverLine. E.g. 60 rows and
                // bestHeight 39 mark row 20, one above row 21, where the player was lost.
                if (j == data_column_length - bestHeight - 1 && bestHeight > 0)
                {
                    GameManager.instance.uiManager.setBestLineHeight(startPos_y - (j - 0.5f) * step, playerColor, screen_width / 2);
                }
            }
        }

        if (GameManager.isContinueUsed)
        {
            Debug.Log("CREATING FOR CONTINUE");
            // CREATE FRIENDS ON GAME-OVER LINE SO EVERY PLAYER HAVE AT LEAST ONE OPTION
            int j = gameOverLine + 2;
            int offset = (regularCount+1)/2;
            int rotateIndex = 0;
            Vector3 startlinevector = new Vector3();
            for (int i = - 1; i < 2; i++)
            {
                startlinevector = new Vector3(startPos_x + ((data_line_length % 2 == 1 ? offset - i : offset - i - 1.5f) * step), startPos_y - (j - 1) * step - 1);
                GameObject temp = Instantiate(obstacles[rotateIndex], startlinevector, Quaternion.identity, transform);
                allObstacles.Add(temp);
                temp.name = i.ToString();
                temp.GetComponent<MeshRenderer>().material = materials[colorSwapDif];
                temp.tag = "Friend";
            }
        }
    }

    /// <summary>
    /// Parses each cell of row j from column 1. The part before '@' holds '|' fields: 0 shape
    /// letter, 1 color, 2-4 scale, 5 rotation, 6-8 displacement, 9 object type, 10 sub-block
    /// string. An optional part after '@' holds nine motion fields. A cell with an empty shape or
    /// color "-1" spawns nothing.
    /// </summary>
    public void CreateObstaclesOnALine(int j, int csvType)
    {
        for (int i = 1; i < data_line_length; i++)
        {
            if (!string.IsNullOrEmpty(data[j, i].Trim()))
            {
                string[] entityInfo = data[j, i].TrimSplit('@');
                string[] object_info = entityInfo[0].TrimSplit('|');
                if (object_info[0] == string.Empty || object_info[1] == "-1")
                {
                    continue;
                }

                // fetch objectType
                int objectType = object_info[9].ToInt($"objectType of L: {i} C: {j} in CSV: {levelNumber}");

                //fetch MeshLevel
                int meshLevel = (int)Mathf.Sqrt(object_info[10].Length + .1f);
                // fetch prefabIndex
                int prefabIndex = getShapeIndex(object_info[0]);
                // fetch colorIndex
                int colorIndex = object_info[1].ToInt($"colorIndex of L: {i} C: {j} in CSV: {levelNumber}");
                // An even shifted index marks a friend; e.g. color 1 with colorSwapDif 2 becomes
                // 3, an enemy using materials[3].
                colorIndex += colorSwapDif;
                // fetch localScale
                Vector3 localScale = Vector3.one;
                localScale.x = object_info[2].ToInt($"scale.x of L: {i} C: {j} in CSV: {levelNumber}");
                localScale.y = object_info[3].ToInt($"scale.y of L: {i} C: {j} in CSV: {levelNumber}");
                localScale.z = object_info[4].ToInt($"scale.z of L: {i} C: {j} in CSV: {levelNumber}");

                // A cube (K) with non-uniform scale switches to prefab 13, which getShapeIndex
                // never returns.
                if ((!Mathf.Approximately(localScale.x, localScale.y) || !Mathf.Approximately(localScale.x, localScale.z)) && prefabIndex == 0)
                {
                    prefabIndex = 13; // 13 is an arbitrary cube
                }
                // fetch rotation
                int rotation = object_info[5].ToInt("no additional info");
                // fetch displacement
                Vector3 displacement = Vector3.zero;
                // Displacement is in tenths of a step, e.g. 5 moves half a step; z is negated.
                displacement.x = object_info[6].ToInt($"displacement.x of L: {i} C: {j} in CSV: {levelNumber}") / 10f * step;
                displacement.y = object_info[7].ToInt($"displacement.y of L: {i} C: {j} in CSV: {levelNumber}") / 10f * step;
                displacement.z = object_info[8].ToInt($"displacement.z of L: {i} C: {j} in CSV: {levelNumber}") / 10f * (0f - step);

                if (meshLevel < 2)
                {

                    // Each column moves one step right and each row one step down from startPos_y;
                    // z is 3.5 plus displacement.
                    Vector3 startVector = new Vector3(startPos_x + (i - offset - 1.5f) * step, startPos_y - (j - 1) * step, 3.5f) + displacement;
                    GameObject temp = Instantiate(obstacles[prefabIndex], startVector, transform.rotation, transform);
                    allObstacles.Add(temp);
                    temp.name = j.ToString();

                    bool isFriend = colorIndex % 2 == 0;
                    temp.tag = isFriend ? "Friend" : "Enemy";

                    // Types 2 and 4 undo the color shift, so their material ignores the swap
                    // state. Types 5 and 6 use continue, which skips material, scale, rotation and
                    // motion for this cell and moves on to the next column.
                    switch (objectType)
                    {
                        case 1:
                            // Physics According to Game Rules
                            temp.GetComponent<Rigidbody>().isKinematic = true;
                            break;
                        case 2:
                            colorIndex -= colorSwapDif;
                            temp.AddComponent<Glass>().glassType = prefabIndex;
                            temp.tag = "Neutral";
                            break;
                        case 4:
                            colorIndex -= colorSwapDif;
                            localScale /= 8f;
                            temp.tag = "Neutral";
                            // Type 4 objects are shrunk to an eighth and kept within x ±3.905.
                            temp.transform.SetPositionX(Mathf.Clamp(startVector.x, -3.905f, 3.905f));
                            break;
                        case 5:
                            temp.GetComponent<ColorSwap>().color = colorSwapDif;
                            // The flip changes the color shift for every later cell in this and
                            // following rows, and the player color read after the build.
                            colorSwapDif = 2 - colorSwapDif;
                            temp.tag = "Neutral";
                            continue;
                        case 6:
                            temp.GetComponent<Hole>().SetAppearance(localScale, startVector, rotation);
                            temp.tag = "Neutral";
                            continue;
                        default:
                            break;
                    }

                    // Appearance Properties
                    temp.GetComponent<MeshRenderer>().material = materials[colorIndex];
                    temp.transform.Rotate(0.0f, 0.0f, rotation);
                    temp.transform.localScale = localScale;
                    // Mass grows with the scale's length; e.g. scale (1,1,1) multiplies the prefab
                    // mass by √3 ≈ 1.73.
                    temp.GetComponent<Rigidbody>().mass *= localScale.magnitude;

                    // Motion Properties
                    if (entityInfo.Length > 1)
                    {
                        // fetch custom movement
                        string[] movementInfo = entityInfo[1].TrimSplit('|');
                        // fetch entryTime
                        float entryTime = movementInfo[0].ToFloat($"entryTime of L: {i} C: {j} in CSV: {levelNumber}");
                        // fetch directionXY
                        int directionXY = movementInfo[1].ToInt($"directionXY of L: {i} C: {j} in CSV: {levelNumber}");
                        // fetch directionZ
                        int directionZ = movementInfo[2].ToInt($"directionZ of L: {i} C: {j} in CSV: {levelNumber}");
                        // fetch speed
                        int speed = movementInfo[3].ToInt($"speed of L: {i} C: {j} in CSV: {levelNumber}");
                        // fetch friction
                        int friction = movementInfo[4].ToInt($"friction of L: {i} C: {j} in CSV: {levelNumber}");
                        // fetch boomerang
                        int boomerang = movementInfo[5].ToInt($"boomerang of L: {i} C: {j} in CSV: {levelNumber}");
                        // fetch angular velocity
                        Vector3 angularVelocity = Vector3.zero;
                        angularVelocity.x = movementInfo[6].ToInt($"angularVelocity.x of L: {i} C: {j} in CSV: {levelNumber}");
                        angularVelocity.y = movementInfo[7].ToInt($"angularVelocity.y of L: {i} C: {j} in CSV: {levelNumber}");
                        angularVelocity.z = movementInfo[8].ToInt($"angularVelocity.z of L: {i} C: {j} in CSV: {levelNumber}");
                        // set movement
                        // order of values in "m" string
                        CustomMotion tempMotion = temp.AddComponent<CustomMotion>();
                        tempMotion.setDelay(entryTime);
                        tempMotion.setSpeedVector(speed, directionXY, directionZ);
                        tempMotion.setAngularVelocity(angularVelocity);
                        tempMotion.setBoomerangOrFriction(boomerang, friction);
                    }
                }
                else
                {
                    // u should look this "4" when u want to create a quad
                    string prefabMesh = object_info[10];
                    // appearance properties
                    localScale.x /= meshLevel;
                    localScale.y /= meshLevel;
                    localScale.z /= meshLevel;
                    // Splits the cell into a meshLevel × meshLevel grid read row by row from the
                    // string: ci % meshLevel is the column and ci / meshLevel the row, centered by
                    // meshLevel_offset. E.g. meshLevel 2 gives offset 0.5, so block 0 sits a
                    // quarter step left and up and block 3 a quarter step right and down, each at
                    // half scale.
                    float meshLevel_offset = (meshLevel - 1) / 2f;
                    // actual object creation
                    for (int ci = 0; ci < prefabMesh.Length; ci++)
                    {
                        string colInfo = object_info[10].Substring(ci, 1);
                        // don't draw quad. it will be made of several blocks
                        if (colInfo == "4")
                        {
                            continue;
                        }

                        // fetch colorIndex
                        colorIndex = colInfo.ToInt($"colorIndex of L: {i} C: {j} in CSV: {levelNumber}");
                        colorIndex += colorSwapDif;
                        Vector3 startVector = new Vector3(startPos_x + (i - offset - 1.5f) * step + ((ci % meshLevel) - meshLevel_offset) * step / meshLevel, startPos_y - (j - 1) * step - ((ci / meshLevel) - meshLevel_offset) * step / meshLevel, 3.5f) + displacement;

                        // actual object creation
                        GameObject temp = Instantiate(obstacles[prefabIndex], startVector, transform.rotation, transform);
                        allObstacles.Add(temp);
                        temp.name = j.ToString();

                        bool isFriend = colorIndex % 2 == 0;
                        temp.tag = isFriend ? "Friend" : "Enemy";

                        switch (objectType)
                        {
                            case 1:
                                // Physics According to Game Rules
                                temp.GetComponent<Rigidbody>().isKinematic = true;
                                break;
                            case 2:
                                temp.AddComponent<Glass>().glassType = prefabIndex;
                                // Glass blocks use materials[4] whatever their digit.
                                colorIndex = 4;
                                break;
                            default:
                                break;
                        }
                        temp.GetComponent<MeshRenderer>().material = materials[colorIndex];
                        temp.transform.Rotate(0.0f, 0.0f, rotation);
                        temp.transform.localScale = localScale;
                        temp.GetComponent<Rigidbody>().mass *= localScale.magnitude;

                        if (entityInfo.Length > 1)
                        {
                            // fetch custom movement
                            string[] movementInfo = entityInfo[1].TrimSplit('|');
                            // fetch entryTime
                            float entryTime = movementInfo[0].ToFloat($"entryTime of L: {i} C: {j} in CSV: {levelNumber}");
                            // fetch directionXY
                            int directionXY = movementInfo[1].ToInt($"directionXY of L: {i} C: {j} in CSV: {levelNumber}");
                            // fetch directionZ
                            int directionZ = movementInfo[2].ToInt($"directionZ of L: {i} C: {j} in CSV: {levelNumber}");
                            // fetch speed
                            int speed = movementInfo[3].ToInt($"speed of L: {i} C: {j} in CSV: {levelNumber}");
                            // fetch friction
                            int friction = movementInfo[4].ToInt($"friction of L: {i} C: {j} in CSV: {levelNumber}");
                            // fetch boomerang
                            int boomerang = movementInfo[5].ToInt($"boomerang of L: {i} C: {j} in CSV: {levelNumber}");
                            // fetch angular velocity
                            Vector3 angularVelocity = Vector3.zero;
                            angularVelocity.x = movementInfo[6].ToInt($"angularVelocity.x of L: {i} C: {j} in CSV: {levelNumber}");
                            angularVelocity.y = movementInfo[7].ToInt($"angularVelocity.y of L: {i} C: {j} in CSV: {levelNumber}");
                            angularVelocity.z = movementInfo[8].ToInt($"angularVelocity.z of L: {i} C: {j} in CSV: {levelNumber}");
                            // set movement
                            // order of values in "m" string
                            CustomMotion tempMotion = temp.AddComponent<CustomMotion>();
                            tempMotion.setDelay(entryTime);
                            tempMotion.setSpeedVector(speed, directionXY, directionZ);
                            tempMotion.setAngularVelocity(angularVelocity);
                            tempMotion.setBoomerangOrFriction(boomerang, friction);
                        }

                    }
                }
            }
        }
    }

    /// <summary>
    /// Keeps x and y and zeroes the local z.
    /// </summary>
    public void PreserveZ(Transform transform)
    {
        Vector3 temp = transform.localPosition;
        transform.localPosition = new Vector3(temp.x, temp.y, 0);
    }

    /// <summary>
    /// Sends the truncated level top plus 2 to the floor shader and materials[5]; e.g. startPos_y
    /// 64.7 sends 66.
    /// </summary>
    private void AdjustPlatform()
    {
        floorMaterial.SetInt("_Height", (int)startPos_y + 2);
        materials[5].SetInt("_Height", (int)startPos_y + 2);
    }

    private void placeFinishLine()
    {
        // The finish line sits 4 units above startPos_y, and max_Y is 3 units above it.
        finishLine.transform.position = (Vector2.up * startPos_y) + (Vector2.up * 4);
        PreserveZ(finishLine.transform);
        UIManager.max_Y = startPos_y + 3;
    }

    /// <summary>
    /// The player color index is colorSwapDif as left after all color-swap cells, so this must
    /// follow createObstacles.
    /// </summary>
    private void setPlayerColor(string s)
    {
        playerColorIndex = colorSwapDif;
        playerColor = themeColors[playerColorIndex];
        playerController.setColorAndShape(playerColor, playerColorIndex);
    }

    /// <summary>
    /// Toggles the Friend and Enemy tags on every non-Neutral child whose name, read as a row
    /// number, is greater than curLine. A binary search finds the first such child, relying on
    /// children being in ascending row order as they are created; e.g. names 1,1,2,3,3 with curLine
    /// 2 end with minIndex 3. It yields a frame every five steps, with one counter shared by both
    /// loops.
    /// </summary>
    public IEnumerator SwapFriendEnemy(int curLine)
    {
        int minIndex = 0;
        int maxIndex = transform.childCount - 1;
        int counter = 0;
        WaitForEndOfFrame wait = new WaitForEndOfFrame();
        int middleIndex;
        while (minIndex <= maxIndex)
        {
            middleIndex = minIndex + (maxIndex - minIndex) / 2;
            if (transform.GetChild(middleIndex).name.ToInt("no additional info") > curLine)
            {
                maxIndex = middleIndex - 1;
            }
            else
            {
                minIndex = middleIndex + 1;
            }
            if (++counter == 5)
            {
                counter = 0;
                yield return wait;
            }
        }
        for (int i = minIndex; i < transform.childCount; i++)
        {
            if (!transform.GetChild(i).CompareTag("Neutral"))
            {
                transform.GetChild(i).tag = transform.GetChild(i).CompareTag("Friend") ? "Enemy" : "Friend";
                if (++counter == 5)
                {
                    counter = 0;
                    yield return wait;
                }
            }
        }
    }

    /// <summary>
    /// Destroys every spawned object still alive, then rebuilds through CreateLevel, which starts a
    /// fresh list and reads the current saved level.
    /// </summary>
    public void destroyLevel()
    {
        foreach (GameObject tempObject in allObstacles)
        {
            if (tempObject != null && tempObject.gameObject != null)
            {
                Destroy(tempObject.gameObject);
            }
        }
        CreateLevel();
    }

    /// <summary>
    /// Maps a shape letter to an obstacles prefab index; any unknown letter falls back to the cube
    /// at 0.
    /// </summary>
    private int getShapeIndex(string s)
    {
        switch (s)
        {
            case "K":
                // OBSTACLE_CUBE
                return 0;
            case "C":
                // OBSTACLE_BALL
                return 1;
            case "D":
                // OBSTACLE_TRI
                return 2;
            case "U":
                // OBSTACLE_TRI_L
                return 3;
            case "S":
                // OBSTACLE_TRI_SIDE
                return 4;
            case "H":
                // OBSTACLE_TRI_SIDE_L
                return 5;
            case "X":
                // OBSTACLE_TRI_SIDE_U
                return 6;
            case "A":
                // OBSTACLE_TRI_Y
                return 7;
            case "W":
                // OBSTACLE_TRI_Y_L
                return 8;
            case "Z":
                // OBSTACLE_TRI_Y_SIDE
                return 9;
            case "Q":
                // OBSTACLE_TRI_Y_SIDE_L
                return 10;
            case "G":
                // OBSTACLE_TRIANGLE
                return 11;
            case "P":
                // OBSTACLE_TRIANGLE_SIDE
                return 12;
            case "L":
                // OBSTACLE_TRIANGLE_U
                return 14;
            case "R":
                // OBSTACLE_TRIANGLE_Y
                return 15;
            case "E":
                // OBSTACLE_TRIANGLE_Y_SIDE
                return 16;
            case "B":
                // COLOR_SWAP
                return 17;
            case "O":
                // HOLE
                return 18;
            default:
                return 0;
        }
    }
}
