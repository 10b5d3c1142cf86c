/// <summary>
/// PlayerPrefs keys of the saved best, the sound and music settings and the chosen cars.
/// </summary>
public static class Const
{
    public const string HIGH_SCORE = "HighScore";
    public const string SOUND = "Sound";
    public const string MUSIC = "Music";
    public const string CAR_1 = "Car1";
    public const string CAR_2 = "Car2";
}
