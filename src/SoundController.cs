/*
 * Keeps one persistent sound player across scene loads. The first instance to run Start becomes
 * the static sound and survives scene changes, while later duplicates destroy themselves. Clips
 * play as one-shots on the shared audioSource, so muting that source silences all of them.
 */
using UnityEngine;

public class SoundController : MonoBehaviour {

    public static SoundController sound;

    public AudioSource audioSource;
    public AudioClip button;
    public AudioClip point;
    public AudioClip win;

	// Use this for initialization
	void Start () {
        if (sound == null)
        {
            sound = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
        }
	}

    public void ButtonClick()
    {
        audioSource.PlayOneShot(button);
    }
    public void SelectPoint()
    {
        audioSource.PlayOneShot(point);
    }
    public void Win()
    {
        audioSource.PlayOneShot(win);
    }
}
