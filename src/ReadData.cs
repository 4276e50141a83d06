/*
 * Builds a playable graph level from a JSON text asset. Awake loads the asset for the current
 * level, and Read fills listEdges, listVertices, the shared ColorProperty and graph from it. Load
 * then centres the container, creates one Point per vertex and one LineDirection per distinct
 * start-to-end connection, adding repeat badges and one-way arrows. Load depends on lists that
 * Read has already filled. CheckGameWin and HelpGame later read listLine and listPointHelp, which
 * these steps build.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using SimpleJSON;

public class ReadData : MonoBehaviour
{
    /// <summary>
    /// Level chơi thử cho game
    /// </summary>
    public int numberLevel;

    public TextAsset txtLevel;
    public Transform tfContainer;

    /// <summary>
    /// HEIGHT flips JSON y values in Read, so a vertex y of 100 becomes 650.
    /// </summary>
    public int HEIGHT = 750, WIDTH = 540;
    public GameObject pointPrefab, directionPrefab, repeatPrefab;
    public ColorProperty color;
    public Graph graph;
    /// <summary>
    /// Keyed by vertex ID. A duplicate ID in one level makes Dictionary.Add throw in SetPoint.
    /// </summary>
    public Dictionary<string, Point> listPoint = new Dictionary<string, Point>();
    public List<LineDirection> listLine = new List<LineDirection>();
    public List<Edges> listEdges = new List<Edges>();
    public List<Vertices> listVertices = new List<Vertices>();

    public Camera MainCam;
    Vector3 result;
    public GameObject objLineDirection;

    /// <summary>
    /// colorLine_act is indexed by colorRandom, which is 0 to 9, so it needs at least ten entries.
    /// colorLine_def is only read at index 0.
    /// </summary>
    public Color[] colorLine_tmp, colorLine_act, colorLine_def;
    public int colorRandom;

    float xG, yG, yMax, yMin;
    /// <summary>
    /// Ordered stops for the hint hand: the first edge's start and end, then each later edge's end,
    /// in file order.
    /// </summary>
    public List<Point> listPointHelp = new List<Point>();
    public Transform tfHand;
    public float speed = 50;
    void Awake()
    {
        colorRandom = UnityEngine.Random.Range(0, 10);
        // GameManager.NumberLevel is treated as 1-based, so level 1 loads index 0.
        // TextAsset.ToString yields the asset text, and a missing asset throws here.
        Read(GetMap(GameManager.NumberLevel-1).ToString());
        Load();

        // The scale is picked by exact aspect match: 0.6666667 uses 0.75, 0.625 uses 0.8, and any
        // other aspect uses 0.85.
        if(Camera.main.aspect == 0.6666667f)
        {
            MultiScene(0.75f);
        }
        else if(Camera.main.aspect == 0.625f)
        {
            MultiScene(0.8f);
        }
        else
        {
            MultiScene(0.85f);
        }
    }
    /// <summary>
    /// Multi Scene
    /// </summary>
    public void MultiScene(float scale = 0.85f)
    {
        // Corrects the chosen scale by the screen ratio relative to 9:16. A 1080x1920 screen gives
        // a factor of 1 and scale 0.85. A 1200x1920 screen at 0.8 gives 0.625 / 0.5625 × 0.8 ≈
        // 0.889.
        var maxRatio = 9f / 16f;
        var ratio = (float)Screen.width / Screen.height;
        var ratioCompare = ratio / maxRatio;
        tfContainer.localScale = Vector3.one * scale * ratioCompare;
    }

    public void btnRing()
    {
        Handheld.Vibrate();
    }

    public void BtnNext()
    {
        SoundController.sound.ButtonClick();
        BRIRARA_Lib.brirara_Lib.googleMobileAdsController.ShowInterstitialAd();
        // Reloading the current scene runs Awake again, which builds the level that
        // GameManager.NumberLevel names at that time.
        Application.LoadLevel(Application.loadedLevel);
    }
     
    public void BtnExit()
    {
        SoundController.sound.ButtonClick();
        Application.LoadLevel(Setting.SCENE_HOME);
    }

    public void CreateStage()
    {
        // Builds pack 0's 26 levels (lp0/lvl0 to lvl25) in turn. The four lists are replaced
        // before each level, but listPointHelp keeps growing. Objects from earlier levels stay
        // under tfContainer.
        for (int i = 0; i < 26; i++ )
        {
            listPoint = new Dictionary<string, Point>();
            listEdges = new List<Edges>();
            listVertices = new List<Vertices>();
            listLine = new List<LineDirection>();
            colorRandom = UnityEngine.Random.Range(0, 10);
            Read(GetMap(i).ToString());
            Load();
        }
        if(Camera.main.aspect != 0.6666667f)
        {
            MultiScene(0.85f);
        }
    }
    /// <summary>
    /// Read Level
    /// </summary>
    /// <param name="level"></param>
    void Read(string level)
    {
        // Read JSON
        JSONNode N = JSON.Parse(level);
        // READ EDGES
        if(N["edges"].Count > 0)
        {
            for (int i = 0; i < N["edges"].Count; i++)
            {
                Edges e = new Edges();
                e.id = N["edges"][i]["id"].AsInt;
                e.start = N["edges"][i]["start"].Value;
                e.end = N["edges"][i]["end"].Value;
                e._lock = N["edges"][i]["lock"].AsBool;
                // A repeat of 0 is skipped, so e.repeat keeps the struct default of 0.
                if (N["edges"][i]["repeat"].AsInt != 0)
                {
                    e.repeat = N["edges"][i]["repeat"].AsInt;
                }
                
                listEdges.Add(e);
            }
        }
        // END ADD EDGES

        //READ COLOR
        color.nav_bar_text = N["color"]["nav_bar_text"].Value;
        // Colours are stored as raw strings and are not parsed here.
        color.line_tmp = N["color"]["line_tmp"].Value;
        color.hint_circle = N["color"]["hint_circle"].Value;
        color.line_act = N["color"]["line_act"].Value;
        color.btn_circle = N["color"]["btn_circle"].Value;
        color.back = N["color"]["back"].Value;
        color.vertex = N["color"]["vertex"].Value;
        color.hint_color = N["color"]["hint_color"].Value;
        color.nav_bar = N["color"]["nav_bar"].Value;
        color.line_def = N["color"]["line_def"].Value;
        color.hint_text = N["color"]["hint_text"].Value;
        //END READ COLOR


        // READ VERTICES
        if(N["vertices"].Count > 0)
        {
            for (int i = 0; i < N["vertices"].Count; i++)
            {
                Vertices p = new Vertices();
                p.ID = N["vertices"][i]["id"].Value;
                // Converts y into Unity's upward axis by subtracting from HEIGHT. For example, x
                // 100 and y 200 become (100, 550).
                p.position = new Index(N["vertices"][i]["x"].AsInt, HEIGHT - N["vertices"][i]["y"].AsInt);
                listVertices.Add(p);
            }
        }
        // END ADD VERTICES
        
        // READ GRAPH
        graph.height = N["graph"]["height"].AsInt;
        graph.width = N["graph"]["width"].AsInt;
        // END READ GRAPH

    }
    /// <summary>
    /// The order matters: SetG places the container before SetPoint parents the points, and
    /// SetLineDirection needs the points already in listPoint.
    /// </summary>
    void Load()
    {
        SetG();
        SetPoint();
        SetLineDirection();
    }
    void SetG()
    {
        // Reads the first vertex, so a level with no vertices throws here.
        yMax = listVertices[0].position.y;
        yMin = listVertices[0].position.y;

        for(int i = 0; i < listVertices.Count; i++)
        {
            if(yMax < listVertices[i].position.y)
            {
                yMax = listVertices[i].position.y;
            }

            if(yMin > listVertices[i].position.y)
            {
                yMin = listVertices[i].position.y;
            }
        }

        // The centre is half the graph width across and the middle of the vertex y range. For
        // width 540 and y from 200 to 600, this gives (270, 400), which becomes world position
        // (2.7, 4.0) after the 0.01 factor.
        Vector2 result = new Vector2(graph.width / 2f, (yMax + yMin) / 2);
        
        tfContainer.position = result * 0.01f;
    }
    void SetPoint()
    {
        // SET POINT
        for (int i = 0; i < listVertices.Count; i++)
        {
            GameObject obj = Instantiate(pointPrefab);
            obj.name = listVertices[i].ID;
            // Pixel coordinates are divided by 100 to get world units, the same scale SetG uses.
            obj.transform.position = new Vector2(listVertices[i].position.x / 100f, listVertices[i].position.y / 100f);
            Point point = obj.GetComponent<Point>();
            point.SetColorPoint(colorLine_act[colorRandom]);
            point.SetText(listVertices[i].ID);
            // SetParent keeps world position, so each point's local position is its offset from
            // the centre set in SetG.
            obj.transform.SetParent(tfContainer);
            listPoint.Add(listVertices[i].ID, point);
        }
        // END SET POINT
        tfContainer.position = Vector2.zero;
    }
    void SetLineDirection()
    {
        for (int i = 0; i < listEdges.Count; i++)
        {
            // Edge IDs must match vertex IDs. Otherwise GetPoint returns null and the
            // GetLineDirection call below throws.
            Point start = GetPoint(listEdges[i].start);
            Point end = GetPoint(listEdges[i].end);
            // Add End vao List help step
            if(listPointHelp.Count == 0)
            {
                listPointHelp.Add(start);
                listPointHelp.Add(end);
            }
            else
            {
                listPointHelp.Add(end);
            }

            // Check Line Direction
            LineDirection line = start.GetLineDirection(end);
            if (line != null) // Nếu đã có line
            {
                // For a connection that already exists, the larger count is kept rather than the
                // two being added. Repeats of 1 and then 3 give 3, while a later 0 changes
                // nothing. A Repeat badge is created at the midpoint if the line has none.
                if(line.countRepeat < listEdges[i].repeat)
                {
                    if(line.repeat != null)
                    {
                        line.countRepeat = listEdges[i].repeat;
                        line.countRepeatStart = listEdges[i].repeat;
                        line.repeat.SetCountRepeat(listEdges[i].repeat);
                    }
                    else
                    {
                        line.countRepeat = listEdges[i].repeat;
                        line.countRepeatStart = listEdges[i].repeat;
                        Vector2 middle = (start.transform.position + end.transform.position) * 0.5f;
                        GameObject repeat = Instantiate(repeatPrefab);
                        Repeat rp = repeat.GetComponent<Repeat>();
                        line.SetRepeat(rp);
                        rp.transform.position = middle;
                        rp.SetCountRepeat(listEdges[i].repeat);
                    }
                }
                line.SetMaterialColor(colorLine_def[0]);
            }
            else // Chua có line
            {
                // This is the first edge between these points in this direction.
                GameObject _objLineDirection = Instantiate(objLineDirection);
                LineDirection LDirection = _objLineDirection.GetComponent<LineDirection>();
                listLine.Add(LDirection);
                LDirection.SetMaterialColor(colorLine_def[0]);

                LDirection.transform.SetParent(tfContainer);
                LDirection.SetPoint(start, end);
                LDirection.SetPositionLinRender(0, start.transform.position);
                LDirection.SetPositionLinRender(1, end.transform.position);

                start.AddPointDirection(end, LDirection);

                // The name joins the two IDs, so "A" and "B" give "AB".
                LDirection.name = listEdges[i].start + listEdges[i].end;

                // Only repeats above 1 set the counters and add a badge. Repeats of 0 or 1 keep
                // the prefab's countRepeat.
                if (listEdges[i].repeat > 1)
                {
                    LDirection.countRepeat = listEdges[i].repeat;
                    LDirection.countRepeatStart = listEdges[i].repeat;
                    Vector2 middle = (start.transform.position + end.transform.position) * 0.5f;
                    GameObject repeat = Instantiate(repeatPrefab);
                    Repeat rp = repeat.GetComponent<Repeat>();
                    LDirection.SetRepeat(rp);
                    rp.transform.position = middle;
                    rp.SetCountRepeat(listEdges[i].repeat);
                }

                // An unlocked edge is also registered from end to start, so both directions share
                // one LineDirection and one counter.
                if (!listEdges[i]._lock)
                {
                    // Set 2 Way
                    end.AddPointDirection(start, LDirection);
                    LDirection.two_way = true;
                }
                else
                {
                    // Set 1 Way
                    LDirection.two_way = false;
                    // Vector2.Angle returns an unsigned angle from 0 to 180, so the sign comes
                    // from whether end is below start. A direction of (1, -1) gives 45, which
                    // becomes -45 and points down-right.
                    Vector2 direction = end.transform.localPosition - start.transform.localPosition;
                    Vector2 middle = (start.transform.position + end.transform.position) * 0.5f;
                    
                    float angle = Vector2.Angle(direction, Vector2.right);
                    
                    GameObject dir = Instantiate(directionPrefab);
                    // The arrow is parented to the line object, so it moves and is shown or hidden
                    // with that line.
                    dir.transform.SetParent(_objLineDirection.transform);
                    dir.transform.position = middle;

                    if (end.transform.position.y < start.transform.position.y)
                    {
                        dir.transform.eulerAngles = new Vector3(0, 0, -angle);
                    }
                    else
                    {
                        dir.transform.eulerAngles = new Vector3(0, 0, angle);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Tìm Point bằng tên
    /// </summary>
    /// <param name="pointName"></param>
    /// <returns></returns>
    Point GetPoint(string pointName)
    {
        Point result = null;
        listPoint.TryGetValue(pointName, out result);
        return result;
    }
    /// <summary>
    /// Check Điều kiện để qua màn chơi
    /// </summary>
    /// <returns></returns>
    public bool CheckGameWin()
    {
        // The level counts as won when no line has a countRepeat above 0. LineDirection.SetLine
        // lowers this count on each pass, and an empty listLine counts as a win.
        for (int i = 0; i < listLine.Count; i++)
        {
            if (listLine[i].countRepeat > 0)
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Get Data bằng level
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    private TextAsset GetMap(int level)
    {
        // Each pack holds 26 levels. Index 30 gives pack 1, item 4, which is "lvls/lp1/lvl4".
        // Resources.Load returns null if the path is missing.
        int idpack = level / 26;
        int id = level % 26;

        string path = "lvls/lp" + idpack + "/lvl" + id;
        return Resources.Load(path, typeof(TextAsset)) as TextAsset;
    }
    // HELP GAME
    public IEnumerator HelpGame()
    {
        // Starts the hand at the first help point, so an empty listPointHelp throws here.
        tfHand.gameObject.SetActive(true);
        tfHand.position = listPointHelp[0].transform.position;
        yield return new WaitForSeconds(0.25f);
        for (int i = 0; i < listPointHelp.Count - 1; i++ )
        {
            // Each leg lasts distance divided by speed, so 5 units at speed 50 take 0.1 s. A
            // zero-length leg has duration 0 and is skipped.
            float duration = Vector2.Distance(listPointHelp[i].transform.position, listPointHelp[i + 1].transform.position) / speed;
            float time = 0;
            while (time < duration)
            {
                time += Time.deltaTime;
                // time / duration can pass 1 on the last frame, and Vector2.Lerp clamps it to the
                // end point.
                tfHand.position = Vector2.Lerp(listPointHelp[i].transform.position, listPointHelp[i + 1].transform.position, time / duration);
                yield return null;
            }
        }
        yield return new WaitForSeconds(0.25f);
        // Clears the help flag only after the whole path has played, then hides the hand.
        GameManager.isHelp = false;
        tfHand.gameObject.SetActive(false);
    }
}
