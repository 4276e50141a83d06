/*
 * Runs one level of a path-drawing puzzle: the player drags from point to point, each accepted
 * move lights the line between them, and passing readData's win check shows the win popup. Update
 * turns touches into moves only while gameState is GAMEPLAY, which StartGame sets shortly after
 * Start. listPoint holds the path in order and pointCurrent its last point, and ButtonBack pops
 * from both, up to five times per scene load. Hints, level number and saved progress go through
 * GameManager's static fields and Setting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class GamePlayController : MonoBehaviour
{
    public static GamePlayController gamePlayController;

    /// <summary>
    /// Last point of the path, or null before a path starts; each new move must leave from it.
    /// </summary>
    private Point pointCurrent;
    public List<Point> listPoint = new List<Point>();
    /// <summary>
    /// Rubber-band line: position 0 sits on pointCurrent and position 1 follows the finger.
    /// </summary>
    public LineRenderer lineDir;

    public ReadData readData;

    public GameObject objPointEffectPrefab;
    public GameObject objPopupWin;
    [Space]
    public Text txtNumberLevel;
    public Text txtPopupWin;
    public string[] txtWin;
    [Space]
    public Image imgBtnBack;
    public Color color_btnBackActive;
    public Color color_btnBackDisable;
    [Space]
    public LayerMask touchInputLayerMask;
    RaycastHit2D hit;

    /// <summary>
    /// Undos left in this scene; at zero ButtonBack does nothing and the back button stays greyed.
    /// </summary>
    private int countBack = 5;

    [Space]
    public Text txtNumberHelp;
    public GameObject obj2Hint;

    void Start()
    {
        gamePlayController = this;
        // A hint cut short by a scene load leaves isHelp set, so each level starts with it clear.
        GameManager.isHelp = false;

        BRIRARA_Lib.brirara_Lib.fbEvent.LogNameScene("Level_", GameManager.NumberLevel.ToString());
        BRIRARA_Lib.brirara_Lib.googleMobileAdsController.ShowBanner();

        txtNumberLevel.text = "Level " + GameManager.NumberLevel;

        // colorRandom is one palette index, used here with colorLine_tmp and for lit lines and
        // effects with colorLine_act.
        lineDir.material.color = readData.colorLine_tmp[readData.colorRandom];

        txtNumberHelp.text = Setting.GetNumberHelp().ToString();
        StartCoroutine(StartGame());
        StartCoroutine(CheckShow2Hint());

        // Level 1 plays the hint on its own, without spending a hint or setting isHelp.
        if (GameManager.NumberLevel == 1)
        {
            StartCoroutine(readData.HelpGame());
        }
    }

    IEnumerator StartGame()
    {
        yield return new WaitForSeconds(0.15f);
        GameManager.gameState = GameManager.GameState.GAMEPLAY;
    }

    void Update()
    {
        // Escape is read before the state check, so undo is handled in every game state.
        if (Input.GetKeyDown(KeyCode.Escape)) ButtonBack();

        if (GameManager.gameState == GameManager.GameState.START || GameManager.gameState == GameManager.GameState.PAUSE || GameManager.gameState == GameManager.GameState.WIN) return;

        if (Input.GetMouseButtonDown(0))
        {
            Vector2 posTouch = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // Touches outside world y from -3.5 to 3.5 are ignored; a tap at y = 4 does nothing.
            if (posTouch.y < -3.5f || posTouch.y > 3.5f) return;

            hit = Physics2D.Raycast(posTouch, Vector2.zero, Mathf.Infinity, touchInputLayerMask);
            if (hit != null && hit.collider != null)
            {
                Point pointTouch = hit.collider.gameObject.GetComponent<Point>();

                // A press only picks a start when no path exists; with a path, a new drag
                // continues from pointCurrent.
                if (pointCurrent == null)
                {
                    pointCurrent = pointTouch;

                    lineDir.SetPosition(0, pointTouch.transform.position);
                    lineDir.SetPosition(1, pointTouch.transform.position);

                    listPoint.Add(pointTouch);
                    PointSelected(pointTouch.gameObject);
                }
            }
        }
        else if (Input.GetMouseButton(0))
        {
            if (pointCurrent == null) return;

            Vector2 posTouch = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            if (posTouch.y < -3.5f || posTouch.y > 3.5f) return;
            lineDir.SetPosition(1, posTouch);

            hit = Physics2D.Raycast(posTouch, Vector2.zero, Mathf.Infinity, touchInputLayerMask);
            if (hit != null && hit.collider != null)
            {
                Point pointTouch = hit.collider.gameObject.GetComponent<Point>();

                // Hovering the current point is not a move to itself.
                if (pointTouch == pointCurrent) return;

                // CheckDirection decides if the move is allowed; a refused move only vibrates.
                if (pointCurrent.CheckDirection(pointTouch))
                {
                    SoundController.sound.SelectPoint();

                    LineDirection line = pointCurrent.GetLineDirection(pointTouch);
                    line.SetMaterialColor(readData.colorLine_act[readData.colorRandom]);
                    line.SetLine();

                    // Moves the pulse to the new point before pointCurrent changes.
                    PointSelected(pointTouch.gameObject, pointCurrent.gameObject);

                    pointCurrent = pointTouch;

                    lineDir.SetPosition(0, pointCurrent.transform.position);
                    lineDir.SetPosition(1, posTouch);

                    listPoint.Add(pointTouch);
                    // The win check runs only after the new point is in listPoint.
                    if (readData.CheckGameWin())
                    {
                        GameManager.gameState = GameManager.GameState.WIN;
                        LeanTween.cancel(pointCurrent.gameObject);
                        pointCurrent.transform.localScale = Vector3.one * 0.5f;
                        lineDir.gameObject.SetActive(false);
                        EffectWin();
                        StartCoroutine(ShowWin());
                    }

                    SetColorButtonBack(true);
                }
                else
                {
                    Handheld.Vibrate();
                }
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (pointCurrent == null) return;

            // On release a path holding only its start point is dropped so the next press can pick
            // a new start; longer paths stay.
            if (listPoint.Count == 1)
            {
                listPoint.Clear();

                LeanTween.cancel(pointCurrent.gameObject);
                pointCurrent.transform.localScale = Vector3.one * 0.5f;
                pointCurrent = null;
            }

            lineDir.SetPosition(1, lineDir.GetPosition(0));
        }
    }

    /// <summary>
    /// Resets the old point to scale 0.5, loops the new one between its scale and 0.75, and adds a
    /// burst.
    /// </summary>
    void PointSelected(GameObject objPointNew, GameObject objPointOld = null)
    {
        if (objPointOld != null)
        {
            LeanTween.cancel(objPointOld);
            objPointOld.transform.localScale = Vector3.one * 0.5f;
        }

        LeanTween.scale(objPointNew, Vector3.one * 0.75f, 0.5f).setLoopPingPong().setRepeat(-1);

        CreateEffectPointSelect(objPointNew);
    }

    /// <summary>
    /// The burst grows to scale 2 while fading over 0.5 s, then destroys itself.
    /// </summary>
    void CreateEffectPointSelect(GameObject point)
    {
        GameObject objScale = Instantiate(objPointEffectPrefab, point.transform.position, Quaternion.identity);
        objScale.GetComponent<SpriteRenderer>().color = readData.colorLine_act[readData.colorRandom];

        LeanTween.scale(objScale, Vector3.one * 2f, 0.5f);
        LeanTween.alpha(objScale, 0f, 0.5f).setOnComplete(() =>
        {
            Destroy(objScale);
        });
    }

    void EffectWin()
    {
        // Bursts on every point of the level, not only those in the path.
        foreach (Point point in readData.listPoint.Values)
        {
            CreateEffectPointSelect(point.gameObject);
        }
    }

    /// <summary>
    /// With no undos left the disabled colour wins whatever isActive says.
    /// </summary>
    void SetColorButtonBack(bool isActive)
    {
        if (countBack <= 0)
        {
            imgBtnBack.color = color_btnBackDisable;
            return;
        }

        if (isActive)
        {
            imgBtnBack.color = color_btnBackActive;
        }
        else
        {
            imgBtnBack.color = color_btnBackDisable;
        }
    }

    public void ButtonBack()
    {
        // Needs two points, since the last move runs from listPoint[Count-2] to
        // listPoint[Count-1].
        if (listPoint.Count < 2) return;
        if (countBack <= 0) return;

        countBack--;

        SetColorButtonBack(true);
        SoundController.sound.ButtonClick();

        lineDir.SetPosition(0, listPoint[listPoint.Count - 2].transform.position);
        lineDir.SetPosition(1, listPoint[listPoint.Count - 2].transform.position);

        // The line is looked up from the earlier point of the pair.
        LineDirection line = listPoint[listPoint.Count - 2].GetLineDirection(listPoint[listPoint.Count - 1]);
        line.SetLineBack();

        PointSelected(listPoint[listPoint.Count - 2].gameObject, listPoint[listPoint.Count - 1].gameObject);
        pointCurrent = listPoint[listPoint.Count - 2];
        listPoint.RemoveAt(listPoint.Count - 1);

        // Undoing the only move leaves just the start point, so the path is cleared: with 2
        // points, one undo empties listPoint and pointCurrent.
        if (listPoint.Count <= 1)
        {
            LeanTween.cancel(listPoint[0].gameObject);
            listPoint[0].transform.localScale = Vector3.one * 0.5f;
            pointCurrent = null;
            listPoint.Clear();
        }
    }

    public void ButtonReplay()
    {
        SoundController.sound.ButtonClick();

        BRIRARA_Lib.brirara_Lib.googleMobileAdsController.ShowInterstitialAd();

        Application.LoadLevel(Application.loadedLevel);
    }

    public void ButtonHelp()
    {
        // isHelp is set only while a spent hint plays; HelpGame clears it when the hand is done, and
        // Start when a scene load cut the hint short.
        if (GameManager.isHelp) return;

        SoundController.sound.ButtonClick();

        // With no hints left the click only plays the sound.
        if (Setting.GetNumberHelp() > 0)
        {
            GameManager.isHelp = true;
            Setting.SetNumberHelp(Setting.GetNumberHelp() - 1);
            txtNumberHelp.text = Setting.GetNumberHelp().ToString();

            StartCoroutine(readData.HelpGame());
        }
    }

    public void ButtonHome()
    {
        SoundController.sound.ButtonClick();

        BRIRARA_Lib.brirara_Lib.googleMobileAdsController.ShowInterstitialAd();

        Application.LoadLevel(Setting.SCENE_HOME);
    }

    public void ButtonAdd2Hint()
    {
        SoundController.sound.ButtonClick();

        // Only asks for the video; Reward grants the hints.
        BRIRARA_Lib.brirara_Lib.googleMobileAdsController.ShowRewardVideo();
    }

    public void Reward()
    {
        Setting.SetNumberHelp(Setting.GetNumberHelp() + 2);
        txtNumberHelp.text = Setting.GetNumberHelp().ToString();
    }

    IEnumerator ShowWin()
    {
        // NumberLevel advances at once, so a replay after winning loads the next level.
        GameManager.NumberLevel++;

        // Saved progress only rises: winning level 3 with 7 saved gives NumberLevel 4 and keeps 7.
        if (Setting.GetLevel() < GameManager.NumberLevel)
        {
            Setting.SetLevel(GameManager.NumberLevel);
        }

        txtPopupWin.text = txtWin[Random.Range(0, txtWin.Length)];

        yield return new WaitForSeconds(0.75f);
        SoundController.sound.Win();
        objPopupWin.SetActive(true);
    }

    IEnumerator CheckShow2Hint()
    {
        // The extra-hint button appears only if a video is loaded after five seconds; it is not
        // checked again.
        yield return new WaitForSeconds(5f);

        if (BRIRARA_Lib.brirara_Lib.googleMobileAdsController.rewardBasedVideo.IsLoaded())
        {
            obj2Hint.SetActive(true);
        }
    }
}
