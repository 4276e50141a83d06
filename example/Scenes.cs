/*
 * Builds each scene's objects in code and records the buttons a player could press. Register gives
 * Engine one builder per scene name, and Engine runs the builder while loading that scene. Each
 * builder clears the shared buttons list, makes a camera and its controllers and, for Home and
 * GamePlay, a set of inactive templates from MakePrefabs. It then fills the controllers' fields
 * and lays out the UI through the small helpers Make, Picture, Icon, Label and Button. Button also
 * appends to buttons, which Host.Click and Host.Show read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the three scenes as their scene files would: the objects, their components and the wired
/// fields. Art is blank: sprites are named placeholders. UI sits in world units (the camera shows
/// x -2.8 to 2.8 and y -5 to 5).
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Point templates get this layer, and GamePlay's touch mask is 1 &lt;&lt; 10, that is 1024,
    /// which selects this layer alone.
    /// </summary>
    public const int PointLayer = 10;

    /// <summary>
    /// The loaded scene's buttons: a name, the object it sits on, and what a press calls.
    /// </summary>
    public static readonly List<(string name, GameObject on, Action press)> buttons = new List<(string, GameObject, Action)>();

    /// <summary>
    /// Palette reads each entry as a six-digit hex RGB, and their count fixes every palette at ten
    /// colours.
    /// </summary>
    static readonly string[] hues = { "e53935", "8e24aa", "3949ab", "039be5", "00897b", "43a047", "c0ca33", "fb8c00", "6d4c41", "d81b60" };

    /// <summary>
    /// Holds the templates from one MakePrefabs call, all kept under an inactive holder so they
    /// never get Start or Update themselves.
    /// </summary>
    class Prefabs
    {
        public GameObject point, arrow, repeat, line, effect;
    }

    /// <summary>
    /// In build order: Home 0, GamePlay 1, Test 2.
    /// </summary>
    public static void Register()
    {
        // The order fixes the numbers that Application.LoadLevel(int) and loadedLevel use, so
        // reordering these calls renumbers the scenes.
        Engine.AddScene(Setting.SCENE_HOME, BuildHome);
        Engine.AddScene(Setting.SCENE_GAMEPLAY, BuildGamePlay);
        Engine.AddScene("Test", BuildTest);
    }

    static void BuildHome()
    {
        // Every builder empties the shared list first, so Click never finds a button of the scene
        // just unloaded.
        buttons.Clear();
        Prefabs prefabs = MakePrefabs();
        Make("Main Camera").AddComponent<Camera>();
        HomeController home = Make("HomeController").AddComponent<HomeController>();
        home.tfContainer = Make("Container").transform;
        home.pointPrefab = prefabs.point;
        home.directionPrefab = prefabs.arrow;
        home.repeatPrefab = prefabs.repeat;
        home.objLineDirection = prefabs.line;
        home.color = new ColorProperty();
        // Palette(0.5f) is half hue and half light grey, Palette(0) gives the pure hues, and
        // Palette(1) gives ten equal greys of 0.85.
        home.colorLine_tmp = Palette(0.5f);
        home.colorLine_act = Palette(0);
        home.colorLine_def = Palette(1);
        Transform canvas = Make("Canvas").transform;

        home.objPanelHome = Make("PanelHome", canvas);
        Transform panel = home.objPanelHome.transform;
        Button("Play", panel, 0, -2.5f, home.btnPlay);
        Button("Stage", panel, 0, -3.3f, home.Btn_Stage);
        home.imgSound = Button("Sound", panel, -1.5f, -4.2f, home.Btn_Sound).GetComponent<Image>();
        home.spriteSound = new[] { Art("sound_on"), Art("sound_off") };
        home.imgSound.sprite = home.spriteSound[0];
        Button("Rate", panel, 0, -4.2f, home.btnRate);
        Button("Exit", panel, 1.5f, -4.2f, home.Btn_Exit);

        home.objPanelStage = Make("PanelStage", canvas);
        // The stage and level panels start hidden, so their buttons can be clicked only after the
        // controller activates them.
        home.objPanelStage.SetActive(false);
        Button("Back", home.objPanelStage.transform, -2.2f, 4.5f, home.OnClickBack);
        // Content is made directly and parented afterwards, and its RectTransform is what
        // rtContenStage receives.
        var content = new GameObject("Content");
        home.rtContenStage = content.AddComponent<RectTransform>();
        content.transform.SetParent(home.objPanelStage.transform);
        home.listStage = new ButtonSelectStage[2];
        for (int i = 0; i < home.listStage.Length; i++)
        {
            // The lambda captures this variable, which is assigned only after Button returns, so
            // the press reaches the ButtonSelectStage added to the slot. Because it is declared
            // inside the loop, each slot gets its own.
            ButtonSelectStage stage = null;
            GameObject slot = Button("Stage " + (i + 1), content.transform, 0, 2 - 1.5f * i, () => stage.Click());
            stage = home.listStage[i] = slot.AddComponent<ButtonSelectStage>();
            stage.objIcon = Icon("Lock", slot.transform, 1.5f, 0, "lock");
            stage.txtName = Label("Name", slot.transform, -1, 0);
            stage.txtCountStar = Label("Stars", slot.transform, 0.5f, 0);
        }

        home.objPanelLevel = Make("PanelLevel", canvas);
        home.objPanelLevel.SetActive(false);
        Transform grid = home.objPanelLevel.transform;
        Button("Back", grid, -2.2f, 4.5f, home.OnClickBack);
        home.txtStageName = Label("StageName", grid, 0, 4.5f);
        // The slots form five columns, column i % 5 and row i / 5. Level 7 (i = 6) sits at (-1.1,
        // 1.9), and Level 26 (i = 25) at (-2.2, -3.7).
        home.level = new Level[26];
        for (int i = 0; i < home.level.Length; i++)
        {
            // A slot is scaled as a UI element is under its canvas; its children undo that scale.
            Level level = null;
            GameObject slot = Button("Level " + (i + 1), grid, -2.2f + 1.1f * (i % 5), 3.3f - 1.4f * (i / 5), () => level.Click());
            slot.transform.localScale = Vector3.one * 0.01f;
            level = home.level[i] = slot.AddComponent<Level>();
            level.imgBg = slot.GetComponent<Image>();
            // Child offsets are in the slot's scaled units, so -40 here means 0.4 world units
            // below the slot's centre.
            level.objCompleted = Icon("Completed", slot.transform, 0, -40, "tick");
            level.txtName = Label("Name", slot.transform, 0, 50);
            level.imgStar = Icon("Star", slot.transform, 30, -40, "star").GetComponent<Image>();
            level.objLock = Icon("Lock", slot.transform, 0, 0, "lock");
        }
        // This Play shares its name with the home panel's Play, which comes earlier in the list.
        // Click takes whichever is active first in build order.
        home.objBtnPlay = Button("Play", grid, 0, 0, home.btnPlay);
        home.objBtnPlay.SetActive(false);
    }

    static void BuildGamePlay()
    {
        buttons.Clear();
        Prefabs prefabs = MakePrefabs();
        Make("Main Camera").AddComponent<Camera>();
        ReadData data = Make("ReadData").AddComponent<ReadData>();
        data.tfContainer = Make("Container").transform;
        data.pointPrefab = prefabs.point;
        data.directionPrefab = prefabs.arrow;
        data.repeatPrefab = prefabs.repeat;
        data.objLineDirection = prefabs.line;
        data.color = new ColorProperty();
        data.colorLine_tmp = Palette(0.5f);
        data.colorLine_act = Palette(0);
        data.colorLine_def = Palette(1);
        GameObject hand = Picture("Hand", null, 0, 0, "hand");
        hand.SetActive(false);
        data.tfHand = hand.transform;

        GamePlayController game = Make("GamePlayController").AddComponent<GamePlayController>();
        game.readData = data;
        game.lineDir = Make("LineDraw").AddComponent<LineRenderer>();
        game.lineDir.positionCount = 2;
        game.objPointEffectPrefab = prefabs.effect;
        game.touchInputLayerMask = 1 << PointLayer;
        game.txtWin = new[] { "Great!", "Excellent!", "Perfect!", "Amazing!" };
        Transform canvas = Make("Canvas").transform;
        game.txtNumberLevel = Label("LevelName", canvas, 0, 4.5f);
        game.imgBtnBack = Button("Back", canvas, -2.2f, 4.5f, game.ButtonBack).GetComponent<Image>();
        game.color_btnBackActive = Color.white;
        game.color_btnBackDisable = new Color(0.6f, 0.6f, 0.6f);
        game.imgBtnBack.color = game.color_btnBackDisable;
        Button("Replay", canvas, 2.2f, 4.5f, game.ButtonReplay);
        // Help is built first, and the Count label becomes its child, 0.3 units up and 0.3 units
        // right.
        game.txtNumberHelp = Label("Count", Button("Help", canvas, 1.2f, -4.2f, game.ButtonHelp).transform, 0.3f, 0.3f);
        Button("Home", canvas, -1.2f, -4.2f, game.ButtonHome);
        Button("Ring", canvas, 0, -4.2f, data.btnRing);
        Button("CreateStage", canvas, 2.2f, -4.2f, data.CreateStage);
        // The offer starts hidden, so Add2Hint can't be clicked until GamePlayController shows it.
        game.obj2Hint = Make("Offer2Hint", canvas, 1.2f, -3.7f);
        game.obj2Hint.SetActive(false);
        Button("Add2Hint", game.obj2Hint.transform, 0, 0, game.ButtonAdd2Hint);
        game.objPopupWin = Make("PopupWin", canvas);
        game.objPopupWin.SetActive(false);
        game.txtPopupWin = Label("Praise", game.objPopupWin.transform, 0, 1);
        Button("Next", game.objPopupWin.transform, 0.8f, -1, data.BtnNext);
        Button("Exit", game.objPopupWin.transform, -0.8f, -1, data.BtnExit);
    }

    static void BuildTest()
    {
        buttons.Clear();
        // Test keeps its own holder instead of calling MakePrefabs. It holds two line segments on
        // layers 8 and 9 and a piece with physics.
        var holder = new GameObject("Prefabs");
        holder.SetActive(false);
        Make("Main Camera").AddComponent<Camera>();
        LineCreator creator = Make("LineCreator").AddComponent<LineCreator>();
        creator.linePrefab = new[] { Segment("Green", 8, holder, new Color(0, 0.8f, 0)), Segment("Red", 9, holder, new Color(0.9f, 0, 0)) };
        GameObject piece = Picture("Piece", holder.transform, 0, 0, "piece");
        // Player's rb points at the piece's own Rigidbody2D, and Engine.Clone maps that reference
        // to the copy's body.
        piece.AddComponent<Player>().rb = piece.AddComponent<Rigidbody2D>();
        piece.AddComponent<CircleCollider2D>().radius = 0.1f;
        creator.playerPrefab = piece;
        creator.tfContainer = Make("Container").transform;
        creator.posStartPlayer = Make("Start", null, 0, -4).transform;
        Button("Force", Make("Canvas").transform, 0, -4.5f, creator.MoveTargetForce);
    }

    static Prefabs MakePrefabs()
    {
        // The holder is inactive, so the frame loop skips the templates, and only active copies
        // run.
        var holder = new GameObject("Prefabs");
        holder.SetActive(false);
        var prefabs = new Prefabs();

        prefabs.point = Picture("Point", holder.transform, 0, 0, "circle");
        // The layer lets the touch mask find points, the collider gives touches something to hit,
        // and scale 0.5 halves the point.
        prefabs.point.layer = PointLayer;
        prefabs.point.transform.localScale = Vector3.one * 0.5f;
        prefabs.point.AddComponent<CircleCollider2D>();
        Point point = prefabs.point.AddComponent<Point>();
        point.render = prefabs.point.GetComponent<SpriteRenderer>();
        // The number label is a child holding a TextMesh, a MeshRenderer to draw it, and a
        // SortLayerLine set for text at order 10.
        GameObject label = Make("Text", prefabs.point.transform);
        point.txt = label.AddComponent<TextMesh>();
        label.AddComponent<MeshRenderer>();
        SortLayerLine sort = label.AddComponent<SortLayerLine>();
        sort.isText = true;
        sort.layerName = "Text";
        sort.order = 10;

        prefabs.arrow = Picture("Arrow", holder.transform, 0, 0, "arrow");

        prefabs.repeat = Picture("Repeat", holder.transform, 0, 0, "badge");
        Repeat repeat = prefabs.repeat.AddComponent<Repeat>();
        repeat.render = prefabs.repeat.GetComponent<SpriteRenderer>();
        GameObject count = Make("Count", prefabs.repeat.transform);
        repeat.txtCount = count.AddComponent<TextMesh>();
        count.AddComponent<MeshRenderer>();

        // The line template has no sprite. Its LineRenderer has two positions, and its default
        // colour is the first of the all-grey palette, (0.85, 0.85, 0.85).
        prefabs.line = Make("Line", holder.transform);
        LineDirection line = prefabs.line.AddComponent<LineDirection>();
        line.lineRender = prefabs.line.AddComponent<LineRenderer>();
        line.lineRender.positionCount = 2;
        line.color_Def = Palette(1)[0];

        prefabs.effect = Picture("Effect", holder.transform, 0, 0, "ring");
        return prefabs;
    }

    /// <summary>
    /// Each segment template gets a layer and a coloured material. Engine.Clone gives each copy its
    /// own material, so recolouring one copy leaves the others unchanged.
    /// </summary>
    static GameObject Segment(string name, int layer, GameObject holder, Color color)
    {
        GameObject segment = Make(name, holder.transform);
        segment.layer = layer;
        Line line = segment.AddComponent<Line>();
        line.lineRenderer = segment.AddComponent<LineRenderer>();
        line.lineRenderer.material.color = color;
        line.edgeCol = segment.AddComponent<EdgeCollider2D>();
        return segment;
    }

    /// <summary>
    /// The parent is set before the position, so x and y are measured from the parent.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var obj = new GameObject(name);
        if (parent != null)
        {
            obj.transform.SetParent(parent);
        }
        obj.transform.localPosition = new Vector3(x, y);
        return obj;
    }

    static GameObject Picture(string name, Transform parent, float x, float y, string sprite)
    {
        GameObject obj = Make(name, parent, x, y);
        obj.AddComponent<SpriteRenderer>().sprite = Art(sprite);
        return obj;
    }

    static GameObject Icon(string name, Transform parent, float x, float y, string sprite)
    {
        GameObject obj = Make(name, parent, x, y);
        obj.AddComponent<Image>().sprite = Art(sprite);
        return obj;
    }

    static Text Label(string name, Transform parent, float x, float y)
    {
        return Make(name, parent, x, y).AddComponent<Text>();
    }

    /// <summary>
    /// Besides the Image that Show reports, the object is registered under its name. Duplicate
    /// names are kept, and Click takes the first active one.
    /// </summary>
    static GameObject Button(string name, Transform parent, float x, float y, Action press)
    {
        GameObject obj = Make(name, parent, x, y);
        obj.AddComponent<Image>();
        buttons.Add((name, obj, press));
        return obj;
    }

    /// <summary>
    /// Each call makes a new Sprite with only a name set, so two calls with the same name give
    /// distinct objects.
    /// </summary>
    static Sprite Art(string name) => new Sprite { name = name };

    /// <summary>
    /// Ten hues, mixed with light grey by the given share.
    /// </summary>
    static Color[] Palette(float grey)
    {
        var colors = new Color[hues.Length];
        for (int i = 0; i < hues.Length; i++)
        {
            int rgb = int.Parse(hues[i], NumberStyles.HexNumber);
            // Shift binds tighter than &, so shifts 16, 8 and 0 take red, green and blue. At grey
            // 0.5, a 255 channel gives 0.5 + 0.425 = 0.925, and a 0 channel gives 0.425.
            Func<int, float> mix = shift => ((rgb >> shift & 255) / 255f) * (1 - grey) + 0.85f * grey;
            colors[i] = new Color(mix(16), mix(8), mix(0));
        }
        return colors;
    }
}
