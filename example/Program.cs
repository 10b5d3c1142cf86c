// Plays the host's part that Unity and the game's scene files take: it creates the objects that
// the scenes hold and wires their fields, runs the frames, and turns a player's typed commands
// into button clicks, taps on the road and the Escape key.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Prints the first view, then reads commands until input ends or the game calls
    /// Application.Quit, which sets Engine.Quit; each command is echoed after "&gt; " so a piped
    /// run reads as a transcript.
    /// </summary>
    public static void Main()
    {
        Boot();
        Console.WriteLine(Show());
        string line;
        while (!Engine.Quit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Console.WriteLine(Command(line));
        }
    }

    /// <summary>
    /// Creates the managers kept across scenes, registers the scenes and opens HomeScene.
    /// </summary>
    public static void Boot()
    {
        // Reset clears objects, scenes, log, coroutines and input and sets the time scale back to
        // 1, so Boot can run again inside one process, as the tests do before each test and in the
        // middle of some.
        Engine.Reset();
        // A new start holds no managers from an earlier one.
        MusicMenager.instance = null;
        SoundMenager.instance = null;
        // A scene name maps to a builder that Engine.Frame calls after the load; a name with no
        // builder, such as ChooseCars, still becomes the active scene but holds nothing.
        Engine.Scenes["HomeScene"] = HomeScene;
        Engine.Scenes["PlayScene"] = PlayScene;
        // The managers are made before any scene so that their Start runs in the first frame,
        // before that frame's load removes every object not kept; only a manager whose Start
        // called DontDestroyOnLoad is left for HomeScene.
        Add<MusicMenager>("MusicMenager").gameObject.AddComponent<AudioSource>();
        SoundMenager sound = Add<SoundMenager>("SoundMenager");
        sound.gameObject.AddComponent<AudioSource>();
        sound.button = new AudioClip("button");
        sound.coin = new AudioClip("coin");
        sound.explosion = new AudioClip("explosion");
        sound.firework = new AudioClip("firework");
        sound.gameOver = new AudioClip("gameOver");
        Add<AdvertisementManager>("AdvertisementManager");
        SceneManager.LoadScene("HomeScene");
        // LoadScene only records the name, so frames run until one ends with no load pending,
        // which also follows a Start that loads yet another scene.
        while (Engine.Frame()) { }
    }

    /// <summary>
    /// Runs one command, then frames until no scene is left loading, and tells what a player would
    /// see and hear.
    /// </summary>
    public static string Command(string line)
    {
        // Runs of spaces give no empty words; an empty line has no words, falls to the button
        // branch and comes back as an unknown command.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // The final while loop always runs at least one frame, so a touch or key is seen by
        // exactly one frame of Update before Engine.Frame clears it.
        int frames = 1;
        if (words.Length == 3 && words[0] == "touch")
        {
            // Screen pixels on the 1080 by 1920 screen, marked as not over the UI, so a script
            // reads it as a tap on the road.
            Engine.Touch(float.Parse(words[1]), float.Parse(words[2]), false);
        }
        else if (words.Length == 1 && words[0] == "escape")
        {
            Engine.Key(KeyCode.Escape);
        }
        else if (words.Length == 2 && words[0] == "wait")
        {
            // Seconds become 1/60 s frames of unscaled time: "wait 1" gives 60 (59 here plus 1
            // below) and "wait 9.9" gives 594; 0 or a negative value still runs one frame.
            frames = (int)Math.Round(float.Parse(words[1]) / Engine.FrameTime);
        }
        else
        {
            // A button calls the public method of a script that its scene wired to it.
            (MonoBehaviour script, MethodInfo method) = Engine.Behaviours.Select(b => (b, Click(b, words))).FirstOrDefault(c => c.Item2 != null);
            if (method == null)
            {
                return "unknown command: " + line;
            }
            method.Invoke(script, null);
            // The click also counts as a touch over the UI, so a script that asks
            // EventSystem.IsPointerOverGameObject about it finds a button and, as the tests check,
            // moves no car.
            Engine.Touch(Screen.width / 2, Screen.height / 2, true);
        }
        for (int i = 1; i < frames; i++)
        {
            Engine.Frame();
        }
        while (Engine.Frame()) { }
        return Show();
    }

    /// <summary>
    /// Only a one-word command can name a method; DeclaredOnly skips members inherited from
    /// MonoBehaviour and object, such as StopAllCoroutines or ToString.
    /// </summary>
    static MethodInfo Click(MonoBehaviour script, string[] words)
    {
        MethodInfo method = words.Length == 1 ? script.GetType().GetMethod(words[0], BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly) : null;
        // A method that takes arguments is not a button: null lets the next script be tried.
        return method?.GetParameters().Length == 0 ? method : null;
    }

    /// <summary>
    /// Gives the scene and time scale, for example "PlayScene, time scale 0.7", then one line per
    /// shown object, then music and banner, then what was logged since the last call, which it
    /// clears so each entry is printed once.
    /// </summary>
    static string Show()
    {
        List<string> lines = new List<string> { SceneManager.GetActiveScene().name + ", time scale " + Time.timeScale.ToString("0.##") };
        // Objects carrying a script are left out except the road, so the list holds panels, texts,
        // buttons, cars and the camera.
        foreach (GameObject shown in Engine.Objects.Where(o => o.activeInHierarchy && o.GetComponent<MonoBehaviour>() is null or ScrollingLayer))
        {
            Text text = shown.GetComponent<Text>();
            Image image = shown.GetComponent<Image>();
            SpriteRenderer car = shown.GetComponent<SpriteRenderer>();
            ScrollingLayer road = shown.GetComponent<ScrollingLayer>();
            // The first component found picks the detail: a text's string, a button's sprite, a
            // car's sprite and x, or the road's x scale, texture offset and speed.
            lines.Add("  " + shown.name + (text != null ? ": \"" + text.text + "\""
                : image != null ? ": " + image.sprite?.name
                : car != null ? ": " + car.sprite?.name + ", x " + shown.transform.position.x.ToString("0.00")
                : road != null ? ": x scale " + shown.transform.localScale.x.ToString("0.####") + ", offset " + road.mainRenderer.material.mainTextureOffset.y.ToString("0.00") + ", speed " + road.startingSpeed.ToString("0.###")
                : ""));
        }
        // Both managers' static instances must be set by now, or this throws
        // NullReferenceException.
        lines.Add("music " + (MusicMenager.instance.GetComponent<AudioSource>().isPlaying ? "playing" : "stopped") + ", banner " + (AdvertisementManager.instance.bannerShown ? "shown" : "hidden"));
        lines.AddRange(Engine.Log);
        Engine.Log.Clear();
        return string.Join("\n", lines);
    }

    /// <summary>
    /// The new GameObject adds itself to Engine.Objects, so it belongs to the scene being built and
    /// is removed at the next load unless DontDestroyOnLoad keeps it.
    /// </summary>
    static T Add<T>(string name) where T : Component, new()
    {
        return new GameObject(name).AddComponent<T>();
    }

    /// <summary>
    /// Panels start inactive: their scripts get no Start or Update, they are not listed, and Find
    /// still reaches them because Engine.Objects holds them.
    /// </summary>
    static GameObject Panel(string name)
    {
        GameObject panel = new GameObject(name);
        panel.SetActive(false);
        return panel;
    }

    /// <summary>
    /// A button is shown through its Image, so a script that swaps the sprite there shows up in the
    /// view.
    /// </summary>
    static GameObject Button(string name)
    {
        return Add<Image>(name).gameObject;
    }

    static void HomeScene()
    {
        HomePage home = Add<HomePage>("HomePage");
        home.info = Panel("info");
        home.licence = Panel("licence");
        home.howToPlay = Panel("howToPlay");
        home.exit = Panel("exit");
        home.menuButton = Panel("menuButton");
        home.soundBtn = Button("soundBtn");
        home.musicBtn = Button("musicBtn");
        home.btnSoundOn = new Sprite("btnSoundOn");
        home.btnSoundOff = new Sprite("btnSoundOff");
        home.btnMusicOn = new Sprite("btnMusicOn");
        home.btnMuscOff = new Sprite("btnMuscOff");
        home.crossButton = Add<Button>("crossButton");
    }

    /// <summary>
    /// The builder runs inside Engine.Frame after the old objects are gone; these scripts start on
    /// the next frame, when EventSystem.current and Camera.main are already set by the
    /// constructors.
    /// </summary>
    static void PlayScene()
    {
        Add<EventSystem>("EventSystem");
        // Size 5 makes the view 10 units high and, on the 1080 by 1920 screen, 5.625 wide; over
        // the 10-unit road mesh that is the 0.5625 x scale the tests check.
        Add<Camera>("Camera").orthographicSize = 5;
        ScrollingLayer road = Add<ScrollingLayer>("road");
        road.mainRenderer = road.gameObject.AddComponent<Renderer>();
        road.mainRenderer.meshSize = new Vector3(10, 10, 0);
        // The tests expect the offset to move 0.5 × 0.7 = 0.35 in one second at the starting time
        // scale.
        road.startingSpeed = 0.5f;
        GameObject car_1 = Car("car_1", -2.15f), car_2 = Car("car_2", 2.15f);
        StartUp startUp = Add<StartUp>("StartUp");
        startUp.Car_1 = car_1;
        startUp.Car_2 = car_2;
        // Index 1 of cars_1 is greenCar, which the tests expect after Const.CAR_1 is saved as 1.
        startUp.cars_1 = new[] { new Sprite("redCar"), new Sprite("greenCar") };
        startUp.cars_2 = new[] { new Sprite("blueCar"), new Sprite("yellowCar") };
        GameMenager game = Add<GameMenager>("GameMenager");
        game.car_1 = car_1;
        game.car_2 = car_2;
        game.playScore = Add<Text>("playScore");
        game.playHighScore = Add<Text>("playHighScore");
        game.highScore = Add<Text>("highScore");
        game.gameOverScore = Add<Text>("gameOverScore");
        game.fireworks = Panel("fireworks");
        game.scrollingLayer = road;
        PlayPage page = Add<PlayPage>("PlayPage");
        page.howToPlay = Panel("howToPlay");
        page.pause = Panel("pause");
        page.quitPanel = Panel("quitPanel");
        // One panel fills both fields, so the page and the game manager show and hide the same
        // game-over object.
        page.gameOver = game.gameOverPanel = Panel("gameOver");
        page.soundButton = Button("soundButton");
        page.musicButton = Button("musicButton");
        page.soundButtonOn = new Sprite("soundButtonOn");
        page.soundButtonOff = new Sprite("soundButtonOff");
        page.musicButtonOn = new Sprite("musicButtonOn");
        page.musicButtonOff = new Sprite("musicButtonOff");
        page.countdovn = Add<Text>("countdovn");
        page.countdovn.gameObject.SetActive(false);
    }

    static GameObject Car(string name, float x)
    {
        GameObject car = Add<SpriteRenderer>(name).gameObject;
        car.transform.position = new Vector3(x, -4.19f, 0);
        return car;
    }
}
