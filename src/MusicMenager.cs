/*
 * Keeps one background-music player alive across scene loads and starts or stops its AudioSource
 * from the stored music setting, which counts as on when it was never saved.
 */
using UnityEngine;

public class MusicMenager : MonoBehaviour
{
	public static MusicMenager instance;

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

    bool MusicOn()
    {
        if (PlayerPrefs.GetInt(Const.MUSIC, 1) == 1)
        {
            return true;
        }
        return false;
    }

    public void BackgroundMusic()
    {
        if (MusicOn())
        {
            // The isPlaying check keeps repeated calls from restarting a track that is already
            // running.
            if (!GetComponent<AudioSource>().isPlaying)
            {
                GetComponent<AudioSource>().Play();
            }
        }
        else
        {
            GetComponent<AudioSource>().Stop();
        }
    }

}
