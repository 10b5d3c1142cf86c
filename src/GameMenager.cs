/*
 * Runs the play scene: it shows the stored best score, speeds the game up over time, moves two
 * cars on touch, and counts the score. While the game is running and not paused, every 10 real
 * seconds raise Time.timeScale by 0.1 and set the scroll speed. Each new touch on the left half of
 * the screen moves car_1, and each on the right half moves car_2, through the MoveTo coroutine.
 * Other scripts call SetScore once per point and SetHighScore when the run ends. The gameOver flag
 * set there stops both input and scoring.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameMenager : MonoBehaviour
{
    public GameObject car_1, car_2;
    public Text playScore, playHighScore, highScore, gameOverScore;
    /// <summary>
    /// Counts only this run; PlayerPrefs receives it only from SetHighScore, so the stored best
    /// read in SetScore stays the old value for the whole run.
    /// </summary>
    int score;
    /// <summary>
    /// Set the first time score passes the stored best and never cleared, so fireworks fire at most
    /// once per run and SetHighScore knows whether to save.
    /// </summary>
    bool brokenHighScore;
    public GameObject fireworks;
    public GameObject gameOverPanel;
    bool gameOver;
    public bool pause;

    // Singleton
    public static GameMenager instance;

    // SetScrollingSpeed
    public ScrollingLayer scrollingLayer;
    float timer;

    IEnumerator myCar1, myCar2;
    /// <summary>
    /// True sends that car's next move to the x value nearer zero (-0.73 or 0.79), false to the
    /// farther one (-2.15 or 2.15), so taps alternate.
    /// </summary>
    bool ClickCar_1 = true, ClickCar_2 = true;
	
    // Start is called before the first frame update
    void Start()
    {
        instance = this;
        highScore.text = PlayerPrefs.GetInt(Const.HIGH_SCORE,0).ToString();
        playHighScore.text = PlayerPrefs.GetInt(Const.HIGH_SCORE, 0).ToString();
    }

    // Update is called once per frame
    void Update()
    {
        if (!gameOver && pause == false)
        {
            // Unscaled time keeps each step at 10 real seconds while timeScale grows, so after 30
            // seconds timeScale is 1.3.
            timer += Time.unscaledDeltaTime;
            if (timer >= 10)
            {
                timer = 0f;
                Time.timeScale += 0.1f;
                scrollingLayer.SetSpeed(scrollingLayer.startingSpeed * 1.1f);
            }

            foreach (Touch touch in Input.touches)
            {
                // Only the frame a touch starts counts, so holding a finger does not repeat moves,
                // and touches over UI elements never move a car.
                if(!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(touch.fingerId) && touch.phase == TouchPhase.Began)
                {
                    if (touch.position.x < Screen.width / 2)
                    {
                        if (ClickCar_1 == true)
                        {
                            // Stopping the earlier move keeps two coroutines from pulling the same
                            // car toward different x values at once.
                            if(myCar1 != null)
                            {
                                StopCoroutine(myCar1);
                            }                       
                            ClickCar_1 = false;
                            StartCoroutine(myCar1 = MoveTo(-0.73f, car_1));
                        }
                        else
                        {
                            if (myCar1 != null)
                            {
                                StopCoroutine(myCar1);
                            }
                            ClickCar_1 = true;
                            StartCoroutine(myCar1 = MoveTo(-2.15f, car_1));
                        }
                    }

                    else
                    {
                        if(ClickCar_2 == true)
                        {
                            if (myCar2 != null)
                            {
                                StopCoroutine(myCar2);
                            }
                            ClickCar_2 = false;
                            StartCoroutine(myCar2 = MoveTo(0.79f, car_2));
                        }
                        else
                        {
                            if (myCar2 != null)
                            {
                                StopCoroutine(myCar2);
                            }
                            ClickCar_2 = true;
                            StartCoroutine(myCar2 =  MoveTo(2.15f, car_2));
                        }
                    }
                }
            }
        }
    }

    public void SetHighScore()
    {
        StopAllCoroutines();
        gameOver = true;
        gameOverPanel.SetActive(true);
        if (brokenHighScore)
        {
            PlayerPrefs.SetInt(Const.HIGH_SCORE, score);
            highScore.text = score.ToString();       
        }
    }

    public void SetScore()
    {
        if (gameOver == false)
        {
            score++;
            playScore.text = score.ToString();
            gameOverScore.text = score.ToString();

            // With a stored best of 5, the in-game best label starts following the score at 5, and
            // at 6 brokenHighScore is set.
            if (score >= PlayerPrefs.GetInt(Const.HIGH_SCORE,0))
            {
                playHighScore.text = score.ToString();
            }

            if (!brokenHighScore && PlayerPrefs.GetInt(Const.HIGH_SCORE, 0) < score)
            {
                brokenHighScore = true;
                // A stored best of 0 means no earlier record, so a first game sets the flag
                // without fireworks.
                if (PlayerPrefs.GetInt(Const.HIGH_SCORE,0) != 0)
                {
                    fireworks.SetActive(true);
                    SoundMenager.instance.FireworkSound();
                }
            }
        }
    }

    IEnumerator MoveTo(float maxPosition, GameObject car)
    {
        // Each frame moves x a fraction unscaledDeltaTime * 8 of the remaining gap, pinning y and
        // z, until x is within 0.1 of the target.
        while(Vector3.Distance(car.transform.position, new Vector3 (maxPosition, car.transform.position.y, 0)) > 0.1f)
        {
            car.transform.position = new Vector3(Mathf.Lerp(car.transform.position.x, maxPosition,Time.unscaledDeltaTime * 8f),-4.19f,0);
            yield return null;
        }
    }
}
