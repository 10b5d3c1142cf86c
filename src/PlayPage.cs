/*
 * Drives the in-game menu. It keeps the sound and music toggle sprites in line with the stored
 * settings, opens and closes the help, pause and quit panels, and maps the Escape key onto them.
 * Pausing saves the current time scale and freezes time. Resuming runs a three-second real-time
 * countdown before it restores that scale and clears the shared pause flag on GameMenager. Going
 * home and retrying each load a scene after an ad call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class PlayPage : MonoBehaviour
{
	public GameObject howToPlay;
	public GameObject pause;
	public GameObject soundButton;
	public GameObject musicButton;
	public GameObject quitPanel;
	public Sprite soundButtonOff;
	public Sprite soundButtonOn;
	public Sprite musicButtonOff;
	public Sprite musicButtonOn;
	/// <summary>
	/// Time scale saved by StopTime and restored at the end of Countdown.
	/// </summary>
	private float currentTimeScale;
	private bool canPause = true;
	public Text countdovn;
	public GameObject gameOver;
    private void Start()
    {
        // Play starts at 0.7 speed, and a pause saves this value unless Time.timeScale changes
        // first.
        Time.timeScale = 0.7f;
        if (PlayerPrefs.GetInt(Const.SOUND, 1) == 1)
        {
            soundButton.GetComponent<Image>().sprite = soundButtonOn;
        }
        else
        {
            soundButton.GetComponent<Image>().sprite = soundButtonOff;
        }
        if (PlayerPrefs.GetInt(Const.MUSIC, 1) == 1)
        {
            MusicMenager.instance.BackgroundMusic();
            musicButton.GetComponent<Image>().sprite = musicButtonOn;
        }
        else
        {
            musicButton.GetComponent<Image>().sprite = musicButtonOff;
        }
    }
    public void HowToPlay()
    {
        AdvertisementManager.instance.ShowAdMobBanner();
        howToPlay.SetActive(true);
        SoundMenager.instance.ButtonSound();
    }
    public void OnOK()
    {
        howToPlay.SetActive(false);
        SoundMenager.instance.ButtonSound();
        AdvertisementManager.instance.HideAdMobBanner();
    }
    public void Pause()
    {
        // Cleared first, so Escape pressed while the pause panel is up goes to OnResume rather
        // than Pause, and stays false until the countdown ends.
        canPause = false;
        StopTime();
        SoundMenager.instance.ButtonSound();
        pause.SetActive(true);
    }
    public void OnResume()
    {
        SoundMenager.instance.ButtonSound();
        pause.SetActive(false);
        // Time stays frozen during the countdown, which waits on real time because Time.timeScale
        // is 0.
        StartCoroutine(Countdown());
    }

    public void SoundButton()
    {
        // Flips the stored setting. The click sound plays only when sound is turned on, since
        // SoundMenager checks the setting before it plays.
        if (PlayerPrefs.GetInt(Const.SOUND, 1) != 1)
        {
            PlayerPrefs.SetInt(Const.SOUND, 1);
            SoundMenager.instance.ButtonSound();
            soundButton.GetComponent<Image>().sprite = soundButtonOn;
        }
        else
        {
            PlayerPrefs.SetInt(Const.SOUND, 0);
            soundButton.GetComponent<Image>().sprite = soundButtonOff;
        }
    }
    public void MusicButton()
    {
        if (PlayerPrefs.GetInt(Const.MUSIC, 1) != 1)
        {
            PlayerPrefs.SetInt(Const.MUSIC, 1);
            // BackgroundMusic reads the setting just written, so it must come after SetInt to
            // start or stop the track.
            MusicMenager.instance.BackgroundMusic();
            musicButton.GetComponent<Image>().sprite = musicButtonOn;
        }
        else
        {
            PlayerPrefs.SetInt(Const.MUSIC, 0);
            MusicMenager.instance.BackgroundMusic();
            musicButton.GetComponent<Image>().sprite = musicButtonOff;
        }
    }

    public void StopTime()
    {
        // Stops a running resume countdown so it cannot restore the time scale while the game is
        // paused again.
        StopAllCoroutines();
        // Only the first of repeated pauses records the scale, because a second call would save 0
        // and resuming would stay frozen.
        if (!GameMenager.instance.pause)
        {
            currentTimeScale = Time.timeScale;
        }
        GameMenager.instance.pause = true;
        Time.timeScale = 0;
    }

    public void QuitPanel()
    {
        SoundMenager.instance.ButtonSound();
        quitPanel.SetActive(true);
    }

    public void OnNo()
    {
        SoundMenager.instance.ButtonSound();
        quitPanel.SetActive(false);
    }
    public void OnYesHome()
    {
        AdvertisementManager.instance.ShowAfterTwoReloadGameInterstitial();
        SoundMenager.instance.ButtonSound();
        SceneManager.LoadScene("HomeScene");
    }
    public void OnRetry()
    {
        AdvertisementManager.instance.ShowAfterTwoReloadGameInterstitial();
        SoundMenager.instance.ButtonSound();
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    IEnumerator Countdown()
    {
        countdovn.gameObject.SetActive(true);
        countdovn.text = "3";
        yield return new WaitForSecondsRealtime(1f);
        countdovn.text = "2";
        yield return new WaitForSecondsRealtime(1f);
        countdovn.text = "1";
        yield return new WaitForSecondsRealtime(1f);
        countdovn.gameObject.SetActive(false);
        GameMenager.instance.pause = false;
        Time.timeScale = currentTimeScale;
        canPause = true;
    }

    private void Update()
    {

        // Escape handles the topmost overlay first: help, then quit, then game over, which
        // retries, then pause or resume depending on canPause.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (howToPlay.activeInHierarchy)
            {
                howToPlay.SetActive(false);
                AdvertisementManager.instance.HideAdMobBanner();
            }
            else if (quitPanel.activeInHierarchy)
            {
                quitPanel.SetActive(false);
            }
            else if (gameOver.activeInHierarchy)
            {
                OnRetry();
            }
            else if (canPause)
            {
                Pause();
            }
            else if (pause.activeInHierarchy)
            {
                // Reached only while canPause is false and the pause panel shows. During the
                // countdown neither holds, so Escape does nothing.
                OnResume();
            }
        }
    }
    
}
