/*
 * Keeps one sound-effect player alive across scene loads and plays short clips through its
 * AudioSource, each only when the stored sound setting is on. The setting counts as on when it was
 * never saved, and it is read on every call, so a toggle takes effect at once.
 */
using UnityEngine;

public class SoundMenager : MonoBehaviour
{
    public AudioClip button;
    public AudioClip coin;
    public AudioClip explosion;
    public AudioClip firework;
    public AudioClip gameOver;

    public static SoundMenager instance;
    void Start()
    {
        // A second load of the scene that holds the manager keeps the first one.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Any stored value other than 1 means off.
    /// </summary>
    bool SoundOn()
    {
        if (PlayerPrefs.GetInt(Const.SOUND, 1) == 1)
        {
            return true;
        }
        return false;
    }

    public void ButtonSound()
    {
        if (SoundOn())
        {
            // PlayOneShot lets clips overlap on the same source without cutting each other off.
            GetComponent<AudioSource>().PlayOneShot(button);
        }
    }

    public void CoinSound()
    {
        if (SoundOn())
        {
            GetComponent<AudioSource>().PlayOneShot(coin);
        }
    }
    public void ExplosionSound()
    {
        if (SoundOn())
        {
            GetComponent<AudioSource>().PlayOneShot(explosion);
        }
    }
    public void FireworkSound()
    {
        if (SoundOn())
        {
            GetComponent<AudioSource>().PlayOneShot(firework);
        }
    }
    public void GameOverSound()
    {
        if (SoundOn())
        {
            GetComponent<AudioSource>().PlayOneShot(gameOver);
        }
    }

}
