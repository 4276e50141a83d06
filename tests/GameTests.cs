/*
 * Drives the game end to end through the host. Each test resets saved preferences and static game
 * state, opens a scene, and then clicks named buttons, presses and drags at point positions,
 * presses keys or waits. It then checks scene objects, saved values and the console log. The log
 * replaces Console output, so markers such as [sound], [vibrate], [ad], [analytics] and [store]
 * become checkable text. The helpers reach the live controllers through their static instances, so
 * they are valid only after the matching scene has started. In these checks,
 * Application.loadedLevel 0 is Home and 1 is GamePlay.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The jobs, played through the scenes as the host example builds them.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Console.SetOut is process-wide, which is one reason the assembly turns off parallel test
    /// runs: two tests sharing it would mix their logs.
    /// </summary>
    readonly StringWriter log = new StringWriter();

    /// <summary>
    /// xUnit makes a new instance for each test, so this runs before every test. It clears
    /// PlayerPrefs and the static sound, help, level and state fields so that no test sees progress
    /// or a controller left by an earlier one.
    /// </summary>
    public GameTests()
    {
        PlayerPrefs.DeleteAll();
        SoundController.sound = null;
        GameManager.isHelp = false;
        GameManager.NumberLevel = 1;
        GameManager.gameState = GameManager.GameState.START;
        Console.SetOut(log);
    }

    /// <summary>
    /// Valid only once GamePlay has started and set GamePlayController.gamePlayController; before
    /// that it reads whatever controller the previous scene left.
    /// </summary>
    static ReadData Data => GamePlayController.gamePlayController.readData;

    static HomeController Home => HomeController.homeController;

    /// <summary>
    /// Opens GamePlay at the level and waits out its start-up delay.
    /// </summary>
    static void Play(int level)
    {
        GameManager.NumberLevel = level;
        Host.Start(Setting.SCENE_GAMEPLAY);
        Host.Wait(0.2f);
    }

    /// <summary>
    /// Looks each id up in the level's listPoint, so ids are the level's own point names such as
    /// "1", "2", "3".
    /// </summary>
    static void Trace(params string[] ids) => Trace(ids.Select(id => Data.listPoint[id]).ToList());

    /// <summary>
    /// Presses the first point and drags through the others.
    /// </summary>
    static void Trace(List<Point> points)
    {
        // The press is never released here; tests that need the stroke ended, as before an undo,
        // call Host.Up themselves.
        Host.Down(points[0].transform.position.x, points[0].transform.position.y);
        foreach (Point point in points.Skip(1))
        {
            Host.Drag(point.transform.position.x, point.transform.position.y);
        }
    }

    [Fact]
    public void LineDirection_PassesAndUndo_WithAndWithoutBadge()
    {
        // With no repeat badge, one SetLine uses the line up (CheckLine false), and one
        // SetLineBack makes it usable again in color_Def.
        LineDirection plain = new GameObject().AddComponent<LineDirection>();
        plain.lineRender = plain.gameObject.AddComponent<LineRenderer>();
        plain.color_Def = Color.white;
        plain.SetMaterialColor(new Color(1, 0, 0));
        plain.SetLine();
        Assert.False(plain.CheckLine());
        plain.SetLineBack();
        Assert.True(plain.CheckLine());
        Assert.Equal(Color.white, plain.lineRender.material.color);

        LineDirection twice = new GameObject().AddComponent<LineDirection>();
        twice.lineRender = twice.gameObject.AddComponent<LineRenderer>();
        Repeat badge = new GameObject().AddComponent<Repeat>();
        badge.txtCount = badge.gameObject.AddComponent<TextMesh>();
        twice.SetRepeat(badge);
        // Traced: count 2 becomes 1 after the first SetLine, so the line is still usable and the
        // badge reads "1". The second SetLine makes it 0, unusable, with the badge hidden. The
        // first undo shows the badge but keeps the drawn red, and the second brings back "2" and
        // white.
        twice.countRepeat = twice.countRepeatStart = 2;
        twice.color_Def = Color.white;
        twice.SetMaterialColor(new Color(1, 0, 0));
        twice.SetLine();
        Assert.True(twice.CheckLine());
        Assert.Equal("1", badge.txtCount.text);
        twice.SetLine();
        Assert.False(twice.CheckLine());
        Assert.False(badge.gameObject.activeSelf);
        twice.SetLineBack();
        Assert.True(badge.gameObject.activeSelf);
        Assert.Equal(new Color(1, 0, 0), twice.lineRender.material.color);
        twice.SetLineBack();
        Assert.Equal("2", badge.txtCount.text);
        Assert.Equal(Color.white, twice.lineRender.material.color);
    }

    [Fact]
    public void Point_OneWayLine_IsWalkableOnlyFromItsStart()
    {
        Point start = new GameObject().AddComponent<Point>();
        Point end = new GameObject().AddComponent<Point>();
        // The link is added from start only, so end has no way back to start and GetLineDirection
        // from end gives null.
        start.AddPointDirection(end, new GameObject().AddComponent<LineDirection>());
        Assert.True(start.CheckDirection(end));
        Assert.False(end.CheckDirection(start));
        Assert.Null(end.GetLineDirection(start));
    }

    [Fact]
    public void SetNumberHelp_NeverGoesBelowZero()
    {
        // A negative count is stored as 0, not -3.
        Setting.SetNumberHelp(-3);
        Assert.Equal(0, Setting.GetNumberHelp());
    }

    [Fact]
    public void Home_Opens_WithPreviewStagesBannerAndSavedSound()
    {
        // Saved level 16 gives stage 1 "15/26", meaning 26 levels per stage with those below the
        // saved one counted. Stage 1 icon hidden and stage 2 icon shown are the expected marks for
        // it; the preview counts match level 16's in LevelLoads below.
        Setting.SetLevel(16);
        PlayerPrefs.SetString("SOUND", "OFF");
        Host.Start(Setting.SCENE_HOME);

        Assert.Equal(7, Home.listPoint.Count);
        Assert.Equal(2, Home.listLine.Count(l => !l.two_way));
        Assert.Equal(2, Home.listLine.Single(l => l.repeat != null).countRepeat);
        Assert.Equal("15/26", Home.listStage[0].txtCountStar.text);
        Assert.False(Home.listStage[0].objIcon.activeSelf);
        Assert.True(Home.listStage[1].objIcon.activeSelf);
        Assert.Contains("[ad] banner", log.ToString());
        Assert.True(SoundController.sound.audioSource.mute);
        Assert.Equal("sound_off", Home.imgSound.sprite.name);
    }

    [Fact]
    public void Play_OpensGamePlayAtTheSavedLevel()
    {
        // The Play button goes to the saved level, not to GameManager.NumberLevel, which the
        // constructor left at 1.
        Setting.SetLevel(4);
        Host.Start(Setting.SCENE_HOME);
        Host.Click("Play");
        Host.Wait(0.1f);
        Assert.Equal(1, Application.loadedLevel);
        Assert.Equal("Level 4", GamePlayController.gamePlayController.txtNumberLevel.text);
    }

    [Fact]
    public void Stages_ShowLocksStarsAndPreviews_AndALockedStageIgnoresTheClick()
    {
        // With no saved progress, stage 2 is locked, so clicking it must leave the level panel
        // closed.
        Host.Start(Setting.SCENE_HOME);
        Host.Click("Stage");
        Host.Click("Stage 2");
        Assert.False(Home.objPanelLevel.activeSelf);

        Setting.SetLevel(27);
        Host.Start(Setting.SCENE_HOME);
        Host.Click("Stage");
        // Saved level 27 fills stage 1 (26/26) and leaves stage 2 at 0/26; a full stage shows no
        // play button.
        Assert.Equal("26/26", Home.listStage[0].txtCountStar.text);
        Assert.Equal("0/26", Home.listStage[1].txtCountStar.text);
        Host.Click("Stage 1");
        Assert.All(Home.level, l => Assert.True(l.objCompleted.activeSelf && l.transform.childCount == 5));
        Assert.False(Home.objBtnPlay.activeSelf);
        Host.Click("Back");
        Host.Click("Stage 2");
        Assert.Equal("Stage 2", Home.txtStageName.text);
        // In an unlocked stage with nothing done, the play button sits under the first level, and
        // every other level is locked.
        Assert.Same(Home.level[0].transform, Home.objBtnPlay.transform.parent);
        Assert.All(Home.level.Skip(1), l => Assert.True(l.isLocked && l.objLock.activeSelf));
    }

    [Fact]
    public void LevelPick_OpensAnUnlockedLevel_AndIgnoresALockedOne()
    {
        Setting.SetLevel(5);
        Host.Start(Setting.SCENE_HOME);
        Host.Click("Stage");
        Host.Click("Stage 1");
        // Saved level 5 makes level 6 locked, so the scene stays at index 0; level 3 loads
        // GamePlay and sets NumberLevel.
        Host.Click("Level 6");
        Assert.Equal(0, Application.loadedLevel);
        Host.Click("Level 3");
        Assert.Equal(1, Application.loadedLevel);
        Assert.Equal(3, GameManager.NumberLevel);
    }

    [Fact]
    public void Sound_MutesAndUnmutes_AndIsRememberedAcrossRuns()
    {
        Host.Start(Setting.SCENE_HOME);
        Host.Click("Sound");
        Host.Click("Sound");
        Assert.True(SoundController.sound.audioSource.mute);

        // Dropping the static controller and reopening Home tests that the mute state comes back
        // from PlayerPrefs, not from the old object.
        SoundController.sound = null;
        Host.Start(Setting.SCENE_HOME);
        Assert.True(SoundController.sound.audioSource.mute);
        Host.Click("Sound");
        Assert.False(SoundController.sound.audioSource.mute);
        Assert.Equal("ON", PlayerPrefs.GetString("SOUND"));
    }

    [Fact]
    public void Rate_AsksForTheStorePage()
    {
        Host.Start(Setting.SCENE_HOME);
        Host.Click("Rate");
        Assert.Contains("[store]", log.ToString());
    }

    [Fact]
    public void BackAndEscape_StepLevelGridStageListHomeThenQuit_AndExitQuits()
    {
        Host.Start(Setting.SCENE_HOME);
        Host.Click("Stage");
        Host.Click("Stage 1");
        // Back from the level grid returns to the stage list; the first Escape goes to Home and
        // the second quits.
        Host.Click("Back");
        Assert.True(Home.objPanelStage.activeSelf);
        Host.Run("key Escape");
        Assert.True(Home.objPanelHome.activeSelf && Home.tfContainer.gameObject.activeSelf);
        Assert.False(Engine.quit);
        Host.Run("key Escape");
        Assert.True(Engine.quit);

        Host.Start(Setting.SCENE_HOME);
        Host.Click("Exit");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void LevelLoads_WithPointsLinesArrowsBadgesAnalyticsAndBanner()
    {
        Play(16);
        Assert.Equal("Level 16", GamePlayController.gamePlayController.txtNumberLevel.text);
        Assert.Equal(7, Data.listPoint.Count);
        Assert.Equal(8, Data.listLine.Count);
        Assert.Equal(2, Data.listLine.Count(l => !l.two_way && l.transform.childCount == 1));
        Assert.Equal("2", Data.listLine.Single(l => l.repeat != null).repeat.txtCount.text);
        // The analytics event for the level is logged immediately before the banner request.
        Assert.Contains("[analytics] Level_16\n[ad] banner", log.ToString());
    }

    [Fact]
    public void Draw_ToEveryLine_Wins()
    {
        Play(1);
        // Level 1 is a triangle: 1→2→3→1 draws all three lines, and the wait lets the win popup
        // appear. A first win raises the saved level from 1 to 2.
        Trace("1", "2", "3", "1");
        Host.Wait(1);
        GamePlayController game = GamePlayController.gamePlayController;
        Assert.True(game.objPopupWin.activeSelf);
        Assert.Contains(game.txtPopupWin.text, game.txtWin);
        Assert.Contains("[sound] win", log.ToString());
        Assert.Equal(2, Setting.GetLevel());
    }

    [Fact]
    public void Draw_AnOldLevelNeverLowersTheSavedLevel()
    {
        Setting.SetLevel(5);
        Play(1);
        Trace("1", "2", "3", "1");
        // Saved progress only rises: winning level 1 with level 5 saved keeps 5.
        Assert.Equal(5, Setting.GetLevel());
    }

    [Fact]
    public void Draw_ToAnUnconnectedPointOrAgainstAnArrow_Vibrates()
    {
        Play(6);
        // Both drags are rejected, so two vibrations are logged, the path still holds only point
        // 5, and the line from 5 to 4 keeps its count of 1.
        Trace("5", "1", "3");
        Assert.Equal(2, log.ToString().Split("[vibrate]").Length - 1);
        Assert.Single(GamePlayController.gamePlayController.listPoint);
        Assert.Equal(1, Data.listPoint["5"].GetLineDirection(Data.listPoint["4"]).countRepeat);
    }

    [Fact]
    public void Undo_RestoresTheLine_AndClearsThePathAtItsStart()
    {
        Play(2);
        GamePlayController game = GamePlayController.gamePlayController;
        Trace("1", "2", "3");
        Host.Up();
        // The line from 2 to 3 is fetched after the stroke so its count and colour can be checked
        // after the undo.
        LineDirection line = Data.listPoint["2"].GetLineDirection(Data.listPoint["3"]);
        Host.Click("Back");
        Assert.Equal(1, line.countRepeat);
        Assert.Equal(line.color_Def, line.lineRender.material.color);
        Assert.Equal(2, game.listPoint.Count);
        Host.Run("key Escape");
        Assert.Empty(game.listPoint);
    }

    [Fact]
    public void Undo_StopsAfterFiveALevel()
    {
        Play(2);
        Trace("1", "2");
        // Traced: after 1→2, five cycles draw 2→3 and undo it, each leaving 2 points in the path.
        // The sixth Back is refused, so the path keeps 1, 2, 3 and counts 3.
        for (int i = 0; i < 5; i++)
        {
            Trace("2", "3");
            Host.Up();
            Host.Click("Back");
        }
        Trace("2", "3");
        Host.Up();
        Host.Click("Back");
        Assert.Equal(3, GamePlayController.gamePlayController.listPoint.Count);
    }

    [Fact]
    public void Hint_SpendsOne_AndMovesTheHand_AndLevelOneShowsItUnasked()
    {
        Play(1);
        // Level 1 shows the hand without any Help click.
        Assert.True(Data.tfHand.gameObject.activeSelf);

        Setting.SetNumberHelp(1);
        Play(2);
        Host.Click("Help");
        // The hand's position is read before the wait so that movement over 0.3 seconds proves it
        // is animated; the one hint is spent and the label shows "0".
        Vector3 from = Data.tfHand.position;
        Host.Wait(0.3f);
        Assert.NotEqual(from, Data.tfHand.position);
        Assert.Equal(0, Setting.GetNumberHelp());
        Assert.Equal("0", GamePlayController.gamePlayController.txtNumberHelp.text);
    }

    [Fact]
    public void Hint_WithNoneLeft_PlaysNothing_AndHelpWorksAfterARewardAndAReplay()
    {
        Play(2);
        // With no hints left, Help neither shows the hand nor lets the count go below 0.
        Host.Click("Help");
        Assert.False(Data.tfHand.gameObject.activeSelf);
        Assert.Equal(0, Setting.GetNumberHelp());
        GamePlayController.gamePlayController.Reward();
        Host.Click("Help");
        Assert.True(Data.tfHand.gameObject.activeSelf);
        Assert.Equal(1, Setting.GetNumberHelp());
        // After Reward and a replay, Help still works: the hand shows and the count falls from 1
        // to 0.
        Host.Click("Replay");
        Host.Wait(0.2f);
        Host.Click("Help");
        Assert.True(Data.tfHand.gameObject.activeSelf);
        Assert.Equal(0, Setting.GetNumberHelp());
    }

    [Fact]
    public void Add2Hint_IsOfferedAfterFiveSeconds_AndGrantsTwo()
    {
        Play(2);
        // Before five seconds the offer is not active, so the click grants nothing.
        Host.Click("Add2Hint");
        Assert.Equal(0, Setting.GetNumberHelp());
        Host.Wait(5);
        Host.Click("Add2Hint");
        Assert.Equal(2, Setting.GetNumberHelp());
        Assert.Equal("2", GamePlayController.gamePlayController.txtNumberHelp.text);
    }

    [Fact]
    public void ReplayHomeNextExit_ShowAdsAndLoadTheirScenes()
    {
        Play(1);
        GamePlayController first = GamePlayController.gamePlayController;
        Host.Click("Replay");
        Host.Wait(0.2f);
        // Replay reloads GamePlay, giving a new controller instance, and logs an interstitial ad.
        Assert.NotSame(first, GamePlayController.gamePlayController);
        Assert.Contains("[ad] interstitial", log.ToString());
        Host.Click("Home");
        Assert.Equal(0, Application.loadedLevel);

        Play(1);
        Trace("1", "2", "3", "1");
        Host.Wait(1);
        Host.Click("Next");
        Host.Wait(0.2f);
        Assert.Equal("Level 2", GamePlayController.gamePlayController.txtNumberLevel.text);
        // Level 2 is won by the square 1→2→3→4→1; Exit then returns Home with level 3 saved.
        Trace("1", "2", "3", "4", "1");
        Host.Wait(1);
        Host.Click("Exit");
        Assert.Equal(0, Application.loadedLevel);
        Assert.Equal(3, Setting.GetLevel());
    }

    [Fact]
    public void Ring_Vibrates()
    {
        Play(2);
        Host.Click("Ring");
        Assert.Contains("[vibrate]", log.ToString());
    }

    [Fact]
    public void CreateStage_BuildsAllLevelsOfTheFirstPack()
    {
        Play(1);
        Host.Click("CreateStage");
        // Counts the vertices in every level file of pack lp0 under the test output's Resources
        // folder.
        string folder = Path.Combine(AppContext.BaseDirectory, "Resources", "lvls", "lp0");
        int vertices = Directory.GetFiles(folder).Sum(f => JsonDocument.Parse(File.ReadAllText(f)).RootElement.GetProperty("vertices").GetArrayLength());
        int points = Enumerable.Range(0, Data.tfContainer.childCount).Count(i => Data.tfContainer.GetChild(i).GetComponent<Point>() != null);
        // Level 1's three points are already in the container, so CreateStage must add exactly one
        // Point per vertex on top of them.
        Assert.Equal(3 + vertices, points);
    }

    [Fact]
    public void SortLayerLine_SetsThePointTextsSortingOnWake()
    {
        Play(1);
        // The point label's MeshRenderer gets layer "Text" and order 10 when the scene wakes.
        MeshRenderer text = Data.listPoint["1"].txt.GetComponent<MeshRenderer>();
        Assert.Equal("Text", text.sortingLayerName);
        Assert.Equal(10, text.sortingOrder);
    }

    [Fact]
    public void EveryShippedLevel_IsWonByFollowingItsHint()
    {
        // Plays levels 1 to 27 in turn, tracing each level's listPointHelp as one stroke; any
        // level whose hint does not end in WIN fails with its number.
        for (int level = 1; level <= 27; level++)
        {
            Play(level);
            Trace(Data.listPointHelp.ToList());
            Assert.True(GameManager.gameState == GameManager.GameState.WIN, "level " + level);
        }
    }

    /// <summary>
    /// The rings turn a fixed step a frame, so the wait before the tap picks the segment met.
    /// </summary>
    [Theory]
    [InlineData(0.1f, false, false)]
    [InlineData(4, false, true)]
    public void Rings_APieceMeetsASegment(float wait, bool win, bool gameOver)
    {
        Host.Start("Test");
        Host.Wait(wait);
        // Segments are counted before the tap so that the removal of exactly one can be checked.
        int segments = Engine.Objects.Count(o => o.GetComponent<Line>() != null);
        Host.Down(0, 0);
        Host.Up();
        Host.Wait(10);
        Assert.Equal(win, log.ToString().Contains("You Win"));
        Assert.Equal(gameOver, log.ToString().Contains("GameOver"));
        // After 0.1 seconds the piece meets a segment and removes it with no win or loss. After 4
        // seconds it meets one that ends the game, and no segment is removed. In both cases no
        // launched piece is left after 10 seconds.
        Assert.Equal(gameOver ? segments : segments - 1, Engine.Objects.Count(o => o.GetComponent<Line>() != null));
        Assert.DoesNotContain(Engine.Objects, o => o.name == "Piece(Clone)");
    }

    [Fact]
    public void Rings_APieceThatMeetsNoSegment_Wins()
    {
        Host.Start("Test");
        Host.Wait(0.1f);
        // Deactivating the object named Container before the tap is the test's way to leave no
        // segment for the piece to meet.
        Engine.Objects.First(o => o.name == "Container").SetActive(false);
        Host.Down(0, 0);
        Host.Wait(11);
        Assert.Contains("You Win", log.ToString());
    }

    [Fact]
    public void Force_LaunchesAPieceUpwards()
    {
        Host.Start("Test");
        Host.Click("Force");
        // Exactly one piece clone must exist right after the click; after one second it must be
        // above y = -4.
        GameObject piece = Engine.Objects.Single(o => o.name == "Piece(Clone)");
        Host.Wait(1);
        Assert.True(piece.transform.position.y > -4);
    }
}
