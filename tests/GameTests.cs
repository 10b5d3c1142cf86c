/*
 * Tests that play the game only through Program.Command, as a player would, and then read its
 * state straight from Engine.Objects, the managers' static instances and PlayerPrefs. Play joins
 * the printed view of each command, so a test can search the output for logged sounds,
 * interstitials, opened addresses and quits. Parallel runs are turned off because Engine, Input,
 * Time and PlayerPrefs are static and every test shares the one prefs file. Find uses Single, so
 * each name it is given must belong to exactly one live object in the loaded scene.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test boots the game afresh with no saved prefs and plays it through the start's commands.
/// </summary>
public class GameTests
{
    public GameTests()
    {
        // The file goes before Boot because the scripts read their settings in Boot's frames.
        File.Delete("PlayerPrefs.txt");
        Program.Boot();
    }

    static string Play(params string[] commands) => string.Join("\n", commands.Select(Program.Command));
    static GameObject Find(string name) => Engine.Objects.Single(o => o.name == name);
    static bool Active(string name) => Find(name).activeInHierarchy;
    /// <summary>
    /// Buttons carry an Image and cars a SpriteRenderer, so the Image is tried first.
    /// </summary>
    static string Sprite(string name) => Find(name).GetComponent<Image>()?.sprite.name ?? Find(name).GetComponent<SpriteRenderer>().sprite.name;
    static string Text(string name) => Find(name).GetComponent<Text>().text;
    static float X(string name) => Find(name).transform.position.x;
    static bool Music => MusicMenager.instance.GetComponent<AudioSource>().isPlaying;
    static bool Banner => AdvertisementManager.instance.bannerShown;
    static string Scene => SceneManager.GetActiveScene().name;
    static float Offset => Find("road").GetComponent<Renderer>().material.mainTextureOffset.y;
    /// <summary>
    /// Car positions change over many frames, so they are compared within 0.1.
    /// </summary>
    static void Near(float expected, float actual) => Assert.InRange(actual, expected - 0.1f, expected + 0.1f);

    // Home

    [Fact]
    public void HomeOpensWithTheSavedSettings()
    {
        // With no saved prefs, sound and music start on and the banner is shown; Boot keeps the
        // file, so settings saved as 0 turn both off after a restart.
        Assert.Equal(("btnSoundOn", "btnMusicOn", true, true), (Sprite("soundBtn"), Sprite("musicBtn"), Music, Banner));
        PlayerPrefs.SetInt(Const.SOUND, 0);
        PlayerPrefs.SetInt(Const.MUSIC, 0);
        Program.Boot();
        Assert.Equal(("btnSoundOff", "btnMuscOff", false), (Sprite("soundBtn"), Sprite("musicBtn"), Music));
    }

    [Fact]
    public void PanelsAndMenuMoveTheBanner()
    {
        Assert.Contains("sound button", Play("OnInfoPress"));
        Assert.True(Active("info") && Banner);
        Play("OnBack");
        Assert.False(Active("info") || Banner);
        Play("OnMenu");
        Assert.True(Active("menuButton") && !Banner);
        Play("OnMenu");
        Assert.True(!Active("menuButton") && Banner);
    }

    [Fact]
    public void ExitDialogNoKeepsTheMenuRuleAndYesQuits()
    {
        Assert.Contains("interstitial (exit)", Play("OnExit"));
        Assert.True(Active("exit") && !Banner);
        Play("OnNoExit");
        Assert.True(!Active("exit") && Banner);
        // Closing the exit dialog while the menu is open leaves the banner hidden.
        Play("OnMenu", "OnExit", "OnNoExit");
        Assert.False(Banner);
        Assert.Contains("quit", Play("OnYesExit"));
        Assert.True(Engine.Quit);
    }

    [Fact]
    public void HomeEscapeClosesTheTopLayerThenOpensTheExitDialog()
    {
        Play("OnMenu", "OnExit", "OnInfoPress", "escape");
        Assert.True(!Active("info") && Active("exit"));
        Play("escape");
        Assert.True(!Active("exit") && Active("menuButton") && !Banner);
        Play("escape");
        Assert.True(!Active("menuButton") && Banner);
        Assert.Contains("interstitial (exit)", Play("escape"));
        Assert.True(Active("exit"));
    }

    [Fact]
    public void SoundToggleClicksOnlyWhenTurningOnAndGatesEveryEffect()
    {
        // The first SoundBtn turns sound off with no click; "\nsound " matches any sound logged,
        // since log entries always follow a newline in the view.
        string off = Play("SoundBtn", "CoinSound", "ExplosionSound", "FireworkSound", "GameOverSound");
        Assert.DoesNotContain("\nsound ", off);
        Assert.Equal("btnSoundOff", Sprite("soundBtn"));
        Assert.Contains("sound button", Play("SoundBtn"));
        Assert.Equal("btnSoundOn", Sprite("soundBtn"));
        // Show puts the log last, so each effect's own entry is the final line of its output.
        Assert.Equal(new[] { "sound coin", "sound explosion", "sound firework", "sound gameOver" },
            new[] { "CoinSound", "ExplosionSound", "FireworkSound", "GameOverSound" }.Select(c => Play(c).Split('\n').Last()));
    }

    [Fact]
    public void MusicToggleStopsAndStartsAndMusicPlaysOnAcrossScenes()
    {
        Play("MusicBtn");
        Assert.Equal(("btnMuscOff", false), (Sprite("musicBtn"), Music));
        Play("MusicBtn");
        Assert.Equal(("btnMusicOn", true), (Sprite("musicBtn"), Music));
        Play("OnPlay", "OnYesHome");
        Assert.True(Music);
        // A HomeScene that holds the managers, as its scene file may, keeps only the first ones.
        (SoundMenager sound, MusicMenager music, System.Action home) = (SoundMenager.instance, MusicMenager.instance, Engine.Scenes["HomeScene"]);
        Engine.Scenes["HomeScene"] = () => { new GameObject("SoundMenager").AddComponent<SoundMenager>(); new GameObject("MusicMenager").AddComponent<MusicMenager>().gameObject.AddComponent<AudioSource>(); home(); };
        Play("OnPlay", "OnYesHome");
        // Two loads later one of each manager is left and the static instances are still the first
        // ones.
        Assert.Equal((sound, music, 1, 1), (SoundMenager.instance, MusicMenager.instance, Engine.Behaviours.OfType<SoundMenager>().Count(), Engine.Behaviours.OfType<MusicMenager>().Count()));
    }

    [Fact]
    public void PrivacyOpensTheAddressAndChooseCarsAndPlayLoadTheirScenes()
    {
        Assert.Contains("open https://games-studio.example/privacy-policy", Play("OnPrivacy"));
        Play("OnChooseCars");
        // ChooseCars has no builder, so the rest of the test reboots to get back to HomeScene.
        Assert.Equal(("ChooseCars", false), (Scene, Banner));
        Program.Boot();
        Play("OnPlay");
        Assert.Equal("PlayScene", Scene);
    }

    // Play

    [Fact]
    public void PlayOpensWithTheChosenCarsAndAScrollingRoadAsWideAsTheScreen()
    {
        PlayerPrefs.SetInt(Const.CAR_1, 1);
        Play("OnPlay");
        // 0.7 is the starting time scale; 0.5625 is 5.625 view units over the 10-unit road mesh.
        Assert.Equal((0.7f, "greenCar", "blueCar", 0.5625f), (Time.timeScale, Sprite("car_1"), Sprite("car_2"), Find("road").transform.localScale.x));
        float start = Offset;
        Play("wait 1");
        // Exactly 60 frames pass: 60 × (1/60 × 0.7) × 0.5 = 0.35.
        Assert.Equal(0.35f, Offset - start, 2);
    }

    [Fact]
    public void EachHalfSwitchesItsOwnCarAndAButtonTapMovesNone()
    {
        Play("OnPlay", "touch 100 900", "wait 1");
        // A tap at x 100 lies on the left half of the 1080-pixel screen and moves car_1; one at
        // 900 moves car_2.
        Near(-0.73f, X("car_1"));
        Play("touch 100 900", "wait 1", "touch 900 900", "wait 1");
        Near(-2.15f, X("car_1"));
        Near(0.79f, X("car_2"));
        // The second tap stops the move back before it ends; a tap on a button moves no car.
        Play("touch 900 900", "touch 900 900", "wait 1", "HowToPlay", "wait 1");
        Near(0.79f, X("car_2"));
    }

    [Fact]
    public void EveryTenSecondsTimeAndRoadSpeedUp()
    {
        Play("OnPlay", "wait 9.9");
        Assert.Equal(0.7f, Time.timeScale, 3);
        Play("wait 0.2");
        // The step falls between 9.9 and 10.1 s of frames, so the ten seconds are counted in
        // unscaled time, not at 0.7; the road speed goes from 0.5 to 0.55.
        Assert.Equal(0.8f, Time.timeScale, 3);
        Assert.Equal(0.55f, Find("road").GetComponent<ScrollingLayer>().startingSpeed, 3);
    }

    [Fact]
    public void FireworksFireOnceWhenASavedBestAboveZeroIsBeaten()
    {
        Play("OnPlay", "SetScore");
        // With no best saved, 1 becomes the best without fireworks.
        Assert.Equal(("1", "1", false), (Text("playScore"), Text("playHighScore"), Active("fireworks")));
        PlayerPrefs.SetInt(Const.HIGH_SCORE, 2);
        // After Retry the score starts over, and 1 and 2 only match the saved best of 2.
        Assert.DoesNotContain("sound firework", Play("OnRetry", "SetScore", "SetScore"));
        Assert.Equal("2", Text("playHighScore"));
        // The third point beats the best and fires once; the fourth does not fire again.
        Assert.Contains("sound firework", Play("SetScore"));
        Assert.DoesNotContain("sound firework", Play("SetScore"));
        Assert.True(Active("fireworks"));
    }

    [Fact]
    public void GameOverSavesOnlyABeatenBestAndStopsTapsAndScoring()
    {
        Play("OnPlay", "SetScore", "SetScore", "SetHighScore", "SetScore", "touch 100 900", "wait 1");
        // Game over saves 2, and the later SetScore and the tap change neither the score nor
        // car_1's x of -2.15.
        Assert.Equal((2, "2", "2", -2.15f, true), (PlayerPrefs.GetInt(Const.HIGH_SCORE, 0), Text("playScore"), Text("highScore"), X("car_1"), Active("gameOver")));
        Play("OnRetry", "SetScore", "SetHighScore");
        // A score of 1 at game over leaves the saved 2.
        Assert.Equal(2, PlayerPrefs.GetInt(Const.HIGH_SCORE, 0));
    }

    [Fact]
    public void PauseStopsTimeAndResumeCountsDownToTheSavedSpeed()
    {
        Play("OnPlay");
        float start = Offset;
        Play("Pause", "wait 1");
        // Time scale 0 stops the road: the offset is unchanged after a second.
        Assert.Equal((0f, true, start), (Time.timeScale, Active("pause"), Offset));
        // The countdown shows 3, 2 and 1 a second apart, then gives back 0.7 and hides itself.
        Assert.Equal(new[] { "3", "2", "1" }, new[] { "OnResume", "wait 1", "wait 1" }.Select(c => { Play(c); return Text("countdovn"); }));
        Play("wait 1");
        Assert.Equal((0.7f, false), (Time.timeScale, Active("countdovn")));
    }

    [Fact]
    public void ASecondPauseDuringTheCountdownKeepsTheSavedSpeed()
    {
        Play("OnPlay", "Pause", "OnResume", "wait 1", "Pause", "OnResume", "wait 3");
        // The second Pause comes while the scale is still the countdown's, yet 0.7 comes back, not
        // that scale.
        Assert.Equal(0.7f, Time.timeScale, 3);
    }

    [Fact]
    public void HelpAndQuitPanelsAndYesGoesHome()
    {
        Play("OnPlay", "HowToPlay");
        Assert.True(Active("howToPlay") && Banner);
        Play("OnOK", "QuitPanel");
        Assert.True(!Active("howToPlay") && !Banner && Active("quitPanel"));
        Play("OnNo");
        Assert.False(Active("quitPanel"));
        Play("OnYesHome");
        // Going home sets the time scale back to 1.
        Assert.Equal(("HomeScene", 1f), (Scene, Time.timeScale));
    }

    [Fact]
    public void RetryReloadsAndEverySecondHomeOrRetryShowsAnInterstitial()
    {
        string first = Play("OnPlay", "SetScore", "OnRetry");
        Assert.Equal(("PlayScene", ""), (Scene, Text("playScore")));
        // The reload calls run 1 (Retry) and 2 (Home), which shows; the count lives in the kept
        // AdvertisementManager, so it survives loads.
        Assert.Contains("interstitial (reload)", Play("OnYesHome"));
        Assert.DoesNotContain("interstitial", first + Play("OnPlay", "OnRetry"));
        // Call 3 (Retry) showed nothing, call 4 shows.
        Assert.Contains("interstitial (reload)", Play("OnRetry"));
    }

    [Fact]
    public void PlaySoundAndMusicButtons()
    {
        Play("OnPlay");
        // The first press turns sound off with no click; the second turns it on and clicks.
        Assert.DoesNotContain("sound button", Play("SoundButton"));
        Assert.Equal("soundButtonOff", Sprite("soundButton"));
        Assert.Contains("sound button", Play("SoundButton"));
        Play("MusicButton");
        Assert.Equal(("musicButtonOff", false), (Sprite("musicButton"), Music));
        Play("MusicButton");
        Assert.Equal(("musicButtonOn", true), (Sprite("musicButton"), Music));
    }

    [Fact]
    public void PlayEscapeClosesHelpThenQuitThenRetriesOnGameOverThenPausesAndResumes()
    {
        Play("OnPlay", "HowToPlay", "QuitPanel", "escape");
        Assert.True(!Active("howToPlay") && Active("quitPanel"));
        Play("escape", "escape");
        Assert.True(!Active("quitPanel") && Active("pause"));
        Play("escape", "escape");
        Assert.Equal((false, "3"), (Active("pause"), Text("countdovn")));
        // After the countdown, a game over makes escape retry, and the reload leaves the panel
        // hidden and the score empty.
        Play("wait 3", "SetScore", "SetHighScore", "escape");
        Assert.Equal((false, ""), (Active("gameOver"), Text("playScore")));
    }
}
