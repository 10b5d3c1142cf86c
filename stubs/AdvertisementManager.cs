// Stands in for the ad service: no ad network is called. The banner's state is kept for the start
// to print, and each interstitial that would show goes to Debug.Log.
using UnityEngine;
using UnityEngine.UI;

public class AdvertisementManager : MonoBehaviour
{
    public static AdvertisementManager instance;
    public Button crossPromoButton;
    public bool bannerShown;
    int reloads;

    void Start()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void SetCrossPromoButton(Button button)
    {
        crossPromoButton = button;
    }

    public void ShowAdMobBanner()
    {
        bannerShown = true;
    }

    public void HideAdMobBanner()
    {
        bannerShown = false;
    }

    public void ShowExitInterstitial()
    {
        Debug.Log("interstitial (exit)");
    }

    /// <summary>
    /// Shows an interstitial on every second call, counted across scenes.
    /// </summary>
    public void ShowAfterTwoReloadGameInterstitial()
    {
        reloads++;
        if (reloads % 2 == 0)
        {
            Debug.Log("interstitial (reload)");
        }
    }
}
