/*
 * Drives one stage button: it shows the stage name, star tally and icon, and on click passes its
 * stage number to the home controller unless locked.
 */
using UnityEngine.UI;
using UnityEngine;

public class ButtonSelectStage : MonoBehaviour
{

    public int stage;

    public GameObject objIcon;
    public Text txtName;
    public Text txtCountStar;

    public bool isLocked;

    public void Click()
    {
        if (isLocked) return;

        SoundController.sound.ButtonClick();

        HomeController.homeController.DrawLevel(stage);
    }

    public void SetEnableIcon(bool enable)
    {
        objIcon.SetActive(enable);
    }

    public void SetName(int stage)
    {
        // Click passes on the number stored here, so SetName must run before the button is used.
        this.stage = stage;

        txtName.text = "Stage " + stage.ToString();
    }

    public void SetCountStar(int star)
    {
        txtCountStar.text = star.ToString() + "/26";
    }
}
