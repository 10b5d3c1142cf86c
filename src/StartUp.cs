/*
 * Shows the two selected cars by indexing each sprite array with its stored choice, using index 0
 * when none was saved.
 */
using UnityEngine;

public class StartUp : MonoBehaviour
{
    public Sprite[] cars_1;
    public Sprite[] cars_2;
    public GameObject Car_1;
    public GameObject Car_2;

    private void Start()
    {
        Car_1.GetComponent<SpriteRenderer>().sprite = cars_1[PlayerPrefs.GetInt(Const.CAR_1, 0)];
        Car_2.GetComponent<SpriteRenderer>().sprite = cars_2[PlayerPrefs.GetInt(Const.CAR_2, 0)];
    }
}
