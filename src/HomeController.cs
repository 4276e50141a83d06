/*
 * Drives the home menu: it reads level graphs from JSON text assets, draws the current level's
 * graph as a preview, and shows the stage and level selection panels. Read appends edges and
 * vertices to the shared lists, and Load then builds points and lines from them, so for each graph
 * both must run in that order on freshly emptied lists. Level numbers from Setting are one-based
 * and split into stages of 26. DrawLevel reuses the same lists to draw small previews of every
 * finished level in a stage. homeState records which panel is open, so the back key steps out of
 * them in reverse order.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine.UI;
using Firebase.Analytics;
using SimpleJSON;
using BRIRARA_Lib;

public class HomeController : MonoBehaviour
{

    /// <summary>
    /// Panel currently shown; OnClickBack moves from level to stage to home, and quits from home.
    /// </summary>
    public enum HomeState{
		home,
		stage,
		level
	}
	/// <summary>
	/// Set in Awake, so it points at the most recently woken home controller.
	/// </summary>
	public static HomeController homeController;

    public int numberLevel;
    public TextAsset txtLevel;
    public Transform tfContainer;
    public GameObject pointPrefab;
    public GameObject directionPrefab;
    public GameObject repeatPrefab;
    public ColorProperty color;

    /// <summary>
    /// Filled by Read and consumed by Load; Read only appends, so callers must replace these lists
    /// before reading another level.
    /// </summary>
    public List<Edges> listEdges = new List<Edges>();
    public List<Vertices> listVertices = new List<Vertices>();

    /// <summary>
    /// HEIGHT is the reference height that Read flips vertex y against.
    /// </summary>
    public int HEIGHT = 750;
    public int WIDTH = 540;

    public Graph graph;

    /// <summary>
    /// Maps each vertex id to its spawned Point; Dictionary.Add throws on a repeated id, so this
    /// must start empty for each graph.
    /// </summary>
    public Dictionary<string, Point> listPoint = new Dictionary<string, Point>();
    public List<LineDirection> listLine = new List<LineDirection>();

    public Camera MainCam;

    Vector3 result;
    public GameObject objLineDirection;

    /// <summary>
    /// colorLine_act is indexed by colorRandom (0 to 9), so it needs at least ten entries; lines
    /// here use only colorLine_def[0].
    /// </summary>
    public Color[] colorLine_tmp;
    public Color[] colorLine_act;
    public Color[] colorLine_def;
    public int colorRandom;

    public GameObject objPanelHome;
    public GameObject objPanelStage;
    public GameObject objPanelLevel;

    public ButtonSelectStage[] listStage;
    public RectTransform rtContenStage;

    public Level[] level;
    public GameObject objBtnPlay;
    public Text txtStageName;
    public Image imgSound;
    public Sprite[] spriteSound;
    public bool isSound = false;
    /// <summary>
    /// Preview containers built by DrawLevel; they are destroyed and rebuilt each time a stage is
    /// opened.
    /// </summary>
    List<GameObject> listObjectLevel;

    public HomeState homeState;

    void Awake()
    {
        homeController = this;
        // Random.Range on ints excludes the maximum, so the colour index is 0 to 9.
        colorRandom = Random.Range(0, 10);
        // Stored levels start at 1 while map assets are indexed from 0, so level 1 loads
        // lvls/lp0/lvl0.
        Read(GetMap(Setting.GetLevel() - 1).ToString());
        Load();
        GameManager.NumberLevel = Setting.GetLevel();
        SetStage();
        // Camera aspect is width over height. Exactly 2:3 screens get scale 0.5, exactly 5:8
        // screens get 0.55, and all others get 0.65, before MultiScene corrects for the 9:16
        // baseline.
        if (Camera.main.aspect == 0.6666667f) {
            MultiScene(0.5f);
        } else if (Camera.main.aspect == 0.625f) {
            MultiScene(0.55f);
        } else {
            MultiScene(0.65f);
        }
        brirara_Lib.googleMobileAdsController.ShowBanner();
        SetSoundMusic();
    }

    /// <summary>
    /// Applies the stored sound choice. Any value other than ON or OFF, including no saved value,
    /// leaves mute, sprite and isSound unchanged.
    /// </summary>
    void SetSoundMusic(){
        if(PlayerPrefs.GetString("SOUND").Equals("ON")){
            SoundController.sound.audioSource.mute = false;
            imgSound.sprite = spriteSound[0];
            isSound = true;
        }else if(PlayerPrefs.GetString("SOUND").Equals("OFF")){
            SoundController.sound.audioSource.mute = true;
            imgSound.sprite = spriteSound[1];
            isSound = false;
        }
    }

    void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			OnClickBack();
		}
	}

    /// <summary>
    /// Scales the graph container by scale times the screen's width/height ratio relative to 9:16.
    /// A 1080x1920 screen gives factor 1 and scale 0.65; 1080x2160 gives 0.5/0.5625 ≈ 0.889 and
    /// scale ≈ 0.578.
    /// </summary>
    public void MultiScene(float scale = 0.65f)
    {
        float maxRatio = 0.5625f;
        float ratio = (float)Screen.width / Screen.height;
        float ratioCompare = ratio / maxRatio;
        tfContainer.localScale = Vector3.one * scale * ratioCompare;
    }

    /// <summary>
    /// Marks stages before the current one as complete (26 stars), the current one with its count
    /// of finished levels, and later ones as locked. Level 30 gives stage index 1 with 3 finished
    /// levels, so the stage named 1 is complete, the stage named 2 shows 3, and the rest are
    /// locked.
    /// </summary>
    void SetStage()
    {
        int stage = (Setting.GetLevel() - 1) / 26;
        int level = (Setting.GetLevel() - 1) % 26;
        for (int i = 0; i < listStage.Length; i++)
        {
            if (i < stage)
            {
                listStage[i].isLocked = false;
                listStage[i].SetEnableIcon(false);
                listStage[i].SetCountStar(26);
            }
            else if (i == stage)
            {
                listStage[i].isLocked = false;
                listStage[i].SetEnableIcon(false);
                listStage[i].SetCountStar(level);
            }
            else {

                listStage[i].isLocked = true;
                listStage[i].SetEnableIcon(true);
                listStage[i].SetCountStar(0);
            }
            listStage[i].SetName(i+1);
        }

        // Scrolls the stage list to the current stage. anchorY equals 130*stage - 1935, so stage
        // index 0 gives -1935 and each later stage moves it 130 higher.
        float anchorY = -(3870 - stage * 130 - 475 - 1460);
        rtContenStage.anchoredPosition = new Vector2(0, anchorY);
    }


    /// <summary>
    /// Opens the level panel for a one-based stage number (unlike SetStage's zero-based index) and
    /// fills its 26 slots. Earlier previews are destroyed first, so repeated opens don't pile up
    /// objects.
    /// </summary>
    public void DrawLevel(int stage)
    {
        if (listObjectLevel == null)
        {
            listObjectLevel = new List<GameObject>();
        }
        else
        {
            for (int i = 0; i < listObjectLevel.Count; i++)
            {
                Destroy(listObjectLevel[i]);
            }
            listObjectLevel.Clear();
        }

        homeState = HomeState.level;
        txtStageName.text = "Stage " + stage.ToString();
        
        objPanelStage.SetActive(false);
        objPanelLevel.SetActive(true);
        for (int i = 0; i < 26; i++)
        {
            // read level draw level
            int leveltmp = (stage - 1) * 26 + i+1;
            // In stage 2, slot 0 is level 27. The current level gets the play button, later levels
            // are locked, and earlier ones get a drawn preview.
            if (leveltmp == Setting.GetLevel())
            {
                objBtnPlay.SetActive(true);
                // The play button is moved into this slot and centred on it.
                objBtnPlay.transform.SetParent(level[i].transform);
                objBtnPlay.transform.localPosition = Vector3.zero;
                objBtnPlay.transform.localScale = Vector3.one * 100;
                level[i].SetNameLevel(leveltmp);
                level[i].SetLevelPlay();
            }
            else if (leveltmp > Setting.GetLevel())
            {
                level[i].SetLockLevel();
                level[i].SetNameLevel(leveltmp);
            }
            else
            {
                level[i].SetUnLockLevel();
                // Earlier slots have lower indices than the current level's slot. In the stage
                // holding the current level, the button is hidden here and shown again later in
                // the loop; in a fully finished stage it stays hidden.
                objBtnPlay.SetActive(false);
                GameObject objLine = new GameObject();
                // Fresh collections are required because Read appends edges and vertices, and
                // SetPoint adds ids to listPoint, which would throw on ids left from the previous
                // level. The home graph's lists are replaced as well.
                listPoint = new Dictionary<string, Point>();
                listEdges = new List<Edges>();
                listVertices = new List<Vertices>();
                listLine = new List<LineDirection>();
                colorRandom = Random.Range(0, 10);
                Read(GetMap(leveltmp - 1).ToString());
                // Load with a container uses preview sizes (points 0.75, line width 0.065). The
                // container is then centred in the slot at scale 25, overriding the position
                // SetPoint gave it.
                Load(objLine);
                objLine.transform.SetParent(level[i].transform);
                level[i].SetNameLevel(leveltmp);
                objLine.transform.localPosition = Vector3.zero;
                objLine.transform.localScale = Vector3.one * 25;
                listObjectLevel.Add(objLine);
            }
        }
         // Re-applies the default 0.65 scale unless the aspect is exactly 2:3, which keeps the 0.5
         // set in Awake.
         if (Camera.main.aspect != 0.6666667f)
        {
            MultiScene(0.65f);
        }
        
    }
    /// <summary>
    /// Starts gameplay at the stored current level.
    /// </summary>
    public void btnPlay(){
        SoundController.sound.ButtonClick();
        GameManager.NumberLevel = Setting.GetLevel();
        SceneManager.LoadScene(Setting.SCENE_GAMEPLAY);
    }
    public void btnRate(){
        SoundController.sound.ButtonClick();
        brirara_Lib.Rate();
    }
    /// <summary>
    /// Hides the home graph container along with the home panel; OnClickBack shows it again when
    /// returning home.
    /// </summary>
    public void Btn_Stage(){
        SoundController.sound.ButtonClick();
        homeState = HomeState.stage;
        tfContainer.gameObject.SetActive(false);
        objPanelHome.SetActive(false);
        objPanelStage.SetActive(true);
    }
    /// <summary>
    /// Toggles mute and saves the choice as ON or OFF, the values SetSoundMusic reads back on the
    /// next Awake.
    /// </summary>
    public void Btn_Sound(){
        SoundController.sound.ButtonClick();
        if(isSound){
            isSound = false;
            SoundController.sound.audioSource.mute = true;
            imgSound.sprite = spriteSound[1];
            PlayerPrefs.SetString("SOUND","OFF");
        }else{
            isSound = true;
            SoundController.sound.audioSource.mute = false;
            imgSound.sprite = spriteSound[0];
            PlayerPrefs.SetString("SOUND","ON");
        }
    }
    public void Btn_Exit(){
        SoundController.sound.ButtonClick();
        Application.Quit();
    }
    /// <summary>
    /// Parses one level's JSON: edges (with lock and repeat), colour strings, vertices and graph
    /// size. Results are appended to listEdges and listVertices; nothing is cleared here.
    /// </summary>
    void Read(string level)
    {
        var n = SimpleJSON.JSON.Parse(level);

        if (n["edges"].Count > 0)
        {

            for (int i = 0; i < n["edges"].Count; i++)
            {
                Edges e = new Edges();
                e.id = n["edges"][i]["id"].AsInt;
                e.start = n["edges"][i]["start"].Value;
                e.end = n["edges"][i]["end"].Value;
                e._lock = n["edges"][i]["lock"].AsBool;
                // repeat is assigned only for a nonzero value; a zero value leaves the Edges
                // default in place.
                if (n["edges"][i]["repeat"].AsInt != 0)
                {
                    e.repeat = n["edges"][i]["repeat"].AsInt;
                }
                listEdges.Add(e);
            }

        }
        color.nav_bar_text = n["color"]["nav_bar_text"].Value;
        color.line_tmp = n["color"]["line_tmp"].Value;
        color.hint_circle = n["color"]["hint_circle"].Value;
        color.line_act = n["color"]["line_act"].Value;
        color.btn_circle = n["color"]["btn_circle"].Value;
        color.back = n["color"]["back"].Value;
        color.vertex = n["color"]["vertex"].Value;
        color.hint_color = n["color"]["hint_color"].Value;
        color.nav_bar = n["color"]["nav_bar"].Value;
        color.line_def = n["color"]["line_def"].Value;
        color.hint_text = n["color"]["hint_text"].Value;

        if (n["vertices"].Count > 0)
        {
            for (int i = 0; i < n["vertices"].Count; i++)
            {
                Vertices ver = new Vertices();
                ver.ID = n["vertices"][i]["id"].Value;
                // y is flipped against HEIGHT, so with the default 750 a JSON y of 100 becomes
                // 650.
                ver.position = new Index(n["vertices"][i]["x"].AsInt, HEIGHT - n["vertices"][i]["y"].AsInt);
                listVertices.Add(ver);
            }

        }
        graph.height = n["graph"]["height"].AsInt;
        graph.width = n["graph"]["width"].AsInt;
    }

    /// <summary>
    /// Builds the graph into tfContainer at home-screen sizes (points 0.5, line width 0.15), or
    /// into objContain at preview sizes. SetPoint must run before SetLineDirection, which looks up
    /// endpoints in listPoint.
    /// </summary>
    void Load(GameObject objContain = null)
    {
        if (objContain == null)
        {
            SetG(tfContainer);
            SetPoint(tfContainer, 0.5f);
            SetLineDirection(tfContainer, 0.15f);
        }
        else
        {
            SetG(objContain.transform);
            SetPoint(objContain.transform, 0.75f);
            SetLineDirection(objContain.transform, 0.065f);
        }

    }
    /// <summary>
    /// Vertical bounds written by SetG.
    /// </summary>
    float xG, yG, yMax, yMin;
    /// <summary>
    /// Moves the container to the graph's centre in world units (pixels times 0.01, matching
    /// SetPoint's division by 100). It reads listVertices[0], so the level needs at least one
    /// vertex. Width 540 with y from 200 to 600 gives centre (2.7, 4.0).
    /// </summary>
    void SetG(Transform tfContainer)
    {
        yMax = listVertices[0].position.y;
        yMin = listVertices[0].position.y;
        for (int i = 0; i < listVertices.Count; i++)
        {
            if (yMax < listVertices[i].position.y)
            {
                yMax = listVertices[i].position.y;
            }
            if (yMin > listVertices[i].position.y)
            {
                yMin = listVertices[i].position.y;
            }
        }
        Vector2 center = new Vector2(graph.width / 2f, (yMax + yMin) / 2f);
        tfContainer.position = center * 0.01f;
    }
    /// <summary>
    /// Spawns one Point per vertex at its world position, then parents it into the container, which
    /// keeps that world position. Moving the container to (0, 1.75) afterwards carries all points
    /// along, so the centre set by SetG lands at (0, 1.75).
    /// </summary>
    void SetPoint(Transform tfContainer, float scale = 0.5f)
    {
        for (int i = 0; i < listVertices.Count; i++)
        {
            var obj = Instantiate(pointPrefab);
            obj.name = listVertices[i].ID;
            obj.transform.position = new Vector2(listVertices[i].position.x / 100f, listVertices[i].position.y / 100f);
            var point = obj.GetComponent<Point>();
            point.SetColorPoint(colorLine_act[colorRandom]);
            point.SetText(listVertices[i].ID);
            obj.transform.SetParent(tfContainer);
            obj.transform.localScale = Vector2.one * scale;
            // A repeated vertex id makes Add throw, which stops the graph partway through.
            listPoint.Add(listVertices[i].ID, point);
        }
         tfContainer.position = new Vector2(0,1.75f);
    }
    /// <summary>
    /// Creates one LineDirection per distinct start-to-end pair, and repeated edges update the
    /// existing line instead. Each new line is sized, coloured with colorLine_def[0], given both
    /// end positions and registered on its start point.
    /// </summary>
    void SetLineDirection(Transform tfContainer, float scale = 0.15f)
    {
        for (int i = 0; i < listEdges.Count; i++)
        {
            var start = GetPoint(listEdges[i].start);
            var end = GetPoint(listEdges[i].end);

            // If start already holds a line to end, the edge is merged into that line instead of
            // drawing a second one.
            var line = start.GetLineDirection(end);
            if (line != null)
            {
                // The count is replaced only by a higher repeat; if the line has no Repeat counter
                // yet, one is spawned at the midpoint.
                if (line.countRepeat < listEdges[i].repeat)
                {
                    if (line.repeat != null)
                    {
                        line.countRepeat = listEdges[i].repeat;
                        line.countRepeatStart = listEdges[i].repeat;
                        line.repeat.SetCountRepeat(listEdges[i].repeat);
                    }
                    else{
                        line.countRepeat = listEdges[i].repeat;
                        line.countRepeatStart = listEdges[i].repeat;
                        Vector2 posCenter = (start.transform.position + end.transform.position) * 0.5f;
                        GameObject objRepeat = Instantiate(repeatPrefab);
                        Repeat repeat = objRepeat.GetComponent<Repeat>();
                        line.SetRepeat(repeat);
                        repeat.transform.position = posCenter;
                        repeat.SetCountRepeat(listEdges[i].repeat);
                    }
                }
                line.SetMaterialColor(colorLine_def[0]);
            }
            else
            {
                GameObject obj = Instantiate(objLineDirection);
                LineDirection ld = obj.GetComponent<LineDirection>();
                ld.SetWidthLine(scale);
                listLine.Add(ld);
                ld.SetMaterialColor(colorLine_def[0]);
                ld.transform.SetParent(tfContainer);
                ld.SetPoint(start, end);
                ld.SetPositionLinRender(0, start.transform.position);
                ld.SetPositionLinRender(1, end.transform.position);
                start.AddPointDirection(end, ld);
                // The object name is the two ids joined, so ids A and B give AB.
                obj.name = listEdges[i].start + listEdges[i].end;
                // A repeat of 1 or less shows no counter; a repeat of 3 spawns a midpoint counter
                // showing 3.
                if (listEdges[i].repeat > 1)
                {
                    ld.countRepeat = listEdges[i].repeat;
                    ld.countRepeatStart = listEdges[i].repeat;
                    Vector2 posCenter = (start.transform.position + end.transform.position) * 0.5f;
                    GameObject objRepeat = Instantiate(repeatPrefab);
                    Repeat repeat = objRepeat.GetComponent<Repeat>();
                    ld.SetRepeat(repeat);
                    repeat.transform.position = posCenter;
                    repeat.SetCountRepeat(listEdges[i].repeat);
                }
                // An unlocked edge is registered from both ends, so it can be traced either way. A
                // locked edge is registered from start only and gets an arrow.
                if (!listEdges[i]._lock)
                {
                    end.AddPointDirection(start, ld);
                    ld.two_way = true;
                }
                else
                {
                    ld.two_way = false;
                    Vector2 direction = end.transform.localPosition - start.transform.localPosition;
                    Vector2 posCenter = (start.transform.position + end.transform.position) * 0.5f;
                    // Vector2.Angle is unsigned (0..180), so the sign comes from whether end lies
                    // below start. A 45° downward edge is rotated by -45.
                    float angle = Vector2.Angle(direction, Vector2.right);

                    GameObject direct = Instantiate(directionPrefab);
                    direct.transform.SetParent(obj.transform);
                    direct.transform.position = posCenter;
                    if(end.transform.position.y < start.transform.position.y)
                    {
                        direct.transform.eulerAngles = new Vector3(0, 0, -angle);
                    }else{
                        direct.transform.eulerAngles = new Vector3(0, 0, angle);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns null when no vertex has that id, since TryGetValue then sets p to null.
    /// </summary>
    Point GetPoint(string pointName)
    {
        Point p = null;
        listPoint.TryGetValue(pointName, out p);
        return p;
    }

    /// <summary>
    /// Maps a zero-based level index to its asset path in packs of 26, so index 30 gives
    /// lvls/lp1/lvl4. Resources.Load returns null when no asset exists at that path.
    /// </summary>
    TextAsset GetMap(int level)
    {
        int idpack = level/26;
        int id = level%26;
        string nameMap = "lvls/lp"+idpack + "/lvl" + id;
        return Resources.Load(nameMap, typeof(TextAsset)) as TextAsset;
    }
    /// <summary>
    /// Called by the back button and by the Escape key in Update.
    /// </summary>
    public void OnClickBack(){
        SoundController.sound.ButtonClick();
        switch(homeState){
            case HomeState.level:
                objPanelLevel.SetActive(false);
                objPanelStage.SetActive(true);
                homeState = HomeState.stage;
                break;
            case HomeState.stage:
                objPanelStage.SetActive(false);
                objPanelHome.SetActive(true);
                tfContainer.gameObject.SetActive(true);
                homeState = HomeState.home;
                break;
            case HomeState.home:
                Application.Quit();
                break;
        }
    }
}

/// <summary>
/// One slot in the level panel. DrawLevel sets its number and state, and Click starts gameplay for
/// that number unless the slot is locked.
/// </summary>
public class Level : MonoBehaviour 
{
    public int level;
    public Image imgBg;
    public GameObject objCompleted;
    public Text txtName;
    public Image imgStar;
    public GameObject objLock;
    public bool isLocked;

    public void Click()
    {
        if(isLocked)
            return;
        SoundController.sound.ButtonClick();
        GameManager.NumberLevel = level;
        SceneManager.LoadScene(Setting.SCENE_GAMEPLAY);
    }
    public void SetEnableCompleted(bool enable){
        objCompleted.SetActive(enable);
    }
    /// <summary>
    /// The number stored here is what Click passes to GameManager.
    /// </summary>
    public void SetNameLevel(int level){
        this.level = level;
        txtName.text = "Level "+level;
    }
    public void SetImageStar(Sprite sprite){
        imgStar.sprite = sprite;
    }
    /// <summary>
    /// A locked slot gets a grey background and the lock icon, with its star and completed marks
    /// hidden.
    /// </summary>
    public void SetLockLevel(){
        isLocked = true;
        imgStar.gameObject.SetActive(false);
        imgBg.color = new Color32(225, 225, 225, 255);
        objLock.SetActive(true);
        objCompleted.SetActive(false);
    }
    public void SetUnLockLevel(){
        isLocked = false;
        imgStar.gameObject.SetActive(true);
        imgBg.color = new Color32(255, 255, 255, 255);
        objLock.SetActive(false);
        objCompleted.SetActive(true);
    }
    /// <summary>
    /// Marks the current level's slot by hiding its star and completed marks; isLocked and the lock
    /// icon keep whatever state was set before.
    /// </summary>
    public void SetLevelPlay(){
        imgStar.gameObject.SetActive(false);
        objCompleted.SetActive(false);
    }
}
