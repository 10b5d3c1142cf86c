/*
 * Runs the home menu: it shows a banner ad, sets the sound and music button images from
 * PlayerPrefs, and answers the menu buttons. Each button handler opens or closes a panel, shows or
 * hides the banner, plays the click sound, and may load a scene. Sound and music are stored as 1
 * for on and 0 for off, with on as the default when nothing is saved. The Escape key closes the
 * panel currently open, checked in a fixed order, and when none is open it opens the exit dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class HomePage : MonoBehaviour
{
    public GameObject info, licence, howToPlay, exit, soundBtn, musicBtn, menuButton;
    public Sprite btnSoundOff, btnSoundOn, btnMusicOn, btnMuscOff;
    public Button crossButton;
    // Start is called before the first frame update
    void Start()
    {
        // Time.timeScale is global and survives scene loads, so the speed-up from the play scene
        // would otherwise carry into the menu.
        Time.timeScale = 1;
        AdvertisementManager.instance.SetCrossPromoButton(crossButton);
        AdvertisementManager.instance.ShowAdMobBanner();
        if (PlayerPrefs.GetInt(Const.SOUND,1) == 1)
        {
            soundBtn.GetComponent<Image>().sprite = btnSoundOn;
        }
        else
        {
            soundBtn.GetComponent<Image>().sprite = btnSoundOff;
        }

        if (PlayerPrefs.GetInt(Const.MUSIC, 1) == 1)
        {
            MusicMenager.instance.BackgroundMusic();
            musicBtn.GetComponent<Image>().sprite = btnMusicOn;
        }
        else
        {
            musicBtn.GetComponent<Image>().sprite = btnMuscOff;
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Info, licence and how-to-play are closed first, then the exit dialog, then the menu
            // panel, so Escape always undoes the last layer first.
            if (info.activeInHierarchy == true || licence.activeInHierarchy == true || howToPlay.activeInHierarchy == true)
            {
                info.SetActive(false);
                licence.SetActive(false);
                howToPlay.SetActive(false);
                AdvertisementManager.instance.HideAdMobBanner();
            }
            else if (exit.activeInHierarchy == true)
            {
                // The banner follows the menu panel: it is hidden while that panel is open and
                // shown otherwise, the same rule OnNoExit and OnMenu apply.
                if (menuButton.activeInHierarchy == true)
                {
                    AdvertisementManager.instance.HideAdMobBanner();
                }
                else
                {
                    AdvertisementManager.instance.ShowAdMobBanner();
                }
                exit.SetActive(false);
            }
            else if (menuButton.activeInHierarchy == true)
            {
                AdvertisementManager.instance.ShowAdMobBanner();
                menuButton.SetActive(false);
            }
            else
            {
                OnExit();
            }
        }
    }

    public void OnInfoPress()
    {
        AdvertisementManager.instance.ShowAdMobBanner();
        info.SetActive(true);
        SoundMenager.instance.ButtonSound();
    }

    public void OnLicence()
    {
        AdvertisementManager.instance.ShowAdMobBanner();
        licence.SetActive(true);
        SoundMenager.instance.ButtonSound();
    }

    public void OnHowToPlay()
    {
        AdvertisementManager.instance.ShowAdMobBanner();
        howToPlay.SetActive(true);
        SoundMenager.instance.ButtonSound();
    }

    public void OnExit()
    {
        AdvertisementManager.instance.HideAdMobBanner();
        AdvertisementManager.instance.ShowExitInterstitial();
        exit.SetActive(true);
        SoundMenager.instance.ButtonSound();
    }

    public void OnBack()
    {
        AdvertisementManager.instance.HideAdMobBanner();
        info.SetActive(false);
        licence.SetActive(false);
        howToPlay.SetActive(false);
        SoundMenager.instance.ButtonSound();
    }

    public void OnYesExit()
    {
        Application.Quit();
        SoundMenager.instance.ButtonSound();
    }

    public void OnNoExit()
    {
        if (menuButton.activeInHierarchy == true)
        {
            AdvertisementManager.instance.HideAdMobBanner();
        }
        else
        {
            AdvertisementManager.instance.ShowAdMobBanner();
        }
        exit.SetActive(false);
        SoundMenager.instance.ButtonSound();
    }

    public void OnMenu()
    {
        if (menuButton.activeInHierarchy == true)
        {
            AdvertisementManager.instance.ShowAdMobBanner();
            menuButton.SetActive(false);
            SoundMenager.instance.ButtonSound();
        }
        else
        {
            AdvertisementManager.instance.HideAdMobBanner();
            menuButton.SetActive(true);
            SoundMenager.instance.ButtonSound();
        }
    }

    public void SoundBtn()
    {
        // Any stored value other than 1 counts as off, so this switches sound on, and the click
        // sound plays only in this branch, after the pref is set.
        if (PlayerPrefs.GetInt(Const.SOUND, 1) != 1)
        {
            PlayerPrefs.SetInt(Const.SOUND,1);
            SoundMenager.instance.ButtonSound();
            soundBtn.GetComponent<Image>().sprite = btnSoundOn;
        }
        else
        {
            PlayerPrefs.SetInt(Const.SOUND,0);
            soundBtn.GetComponent<Image>().sprite = btnSoundOff;
        }
    }

    public void MusicBtn()
    {
        if (PlayerPrefs.GetInt(Const.MUSIC, 1) != 1)
        {
            PlayerPrefs.SetInt(Const.MUSIC, 1);
            // BackgroundMusic is called in both branches only after the new pref is written, so it
            // runs with the updated setting.
            MusicMenager.instance.BackgroundMusic();
            musicBtn.GetComponent<Image>().sprite = btnMusicOn;
        }
        else
        {
            PlayerPrefs.SetInt(Const.MUSIC, 0);
            MusicMenager.instance.BackgroundMusic();
            musicBtn.GetComponent<Image>().sprite = btnMuscOff;
        }
    }

    public void OnPlay()
    {
        AdvertisementManager.instance.HideAdMobBanner();
        // LoadScene by name needs the scene to be listed in the build settings, and the click
        // sound is requested after the load has been started.
        SceneManager.LoadScene("PlayScene");
        SoundMenager.instance.ButtonSound();
    }

    public void OnChooseCars()
    {
        AdvertisementManager.instance.HideAdMobBanner();
        SceneManager.LoadScene("ChooseCars");
        SoundMenager.instance.ButtonSound();
    }

    public void OnPrivacy()
    {
        Application.OpenURL("https://games-studio.example/privacy-policy");
    }
}
