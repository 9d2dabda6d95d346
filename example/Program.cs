// The start: builds the scenes "Title" and "main" from the game's classes, as a Unity scene would,
// and runs one frame every Time.deltaTime of real time. Space and Escape come from the keyboard
// (piped: ' ' is Space, the ESC character Escape); it prints each scene's name as it loads and
// each visible UI text as it appears or changes.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

Scenes.Register();
ConcurrentQueue<KeyCode> keys = new ConcurrentQueue<KeyCode>();
new Thread(() => {
    for (int c; (c = Console.IsInputRedirected ? Console.In.Read() : Console.ReadKey(true).KeyChar) >= 0;) {
        if (c == ' ') {
            keys.Enqueue(KeyCode.Space);
        } else if (c == 27) {
            keys.Enqueue(KeyCode.Escape);
        }
    }
}) { IsBackground = true }.Start();
bool running = true;
Application.quitting += () => running = false;
Dictionary<Text, string> shown = new Dictionary<Text, string>();
Stopwatch clock = Stopwatch.StartNew();
SceneManager.LoadScene("Title");
while (running) {
    if (keys.TryDequeue(out KeyCode key)) {
        Input.Press(key);
    }
    Engine.Frame();
    Dictionary<Text, string> visible = new Dictionary<Text, string>();
    foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>()) {
        if (text.enabled && text.text != "") {
            visible[text] = text.text;
            if (shown.GetValueOrDefault(text) != text.text) {
                Console.WriteLine(text.text);
            }
        }
    }
    shown = visible;
    Thread.Sleep(Math.Max(0, (int)(Time.time * 1000 - clock.ElapsedMilliseconds)));
}

/// <summary>
/// The scenes that the scripts load by name, wired as their Unity scenes would be.
/// </summary>
public static class Scenes {
    public static void Register() {
        foreach ((string name, Action build) in new (string, Action)[] { ("Title", TitleScene), ("main", MainScene) }) {
            SceneManager.scenes[name] = () => {
                Console.WriteLine(name);
                build();
            };
        }
    }

    public static void TitleScene() {
        new GameObject("TitleUFO").AddComponent<TitleUFO>();
    }

    public static void MainScene() {
        GameObject mainCam = new GameObject("Main Camera");
        mainCam.transform.position = new Vector3(0, 0, -10);
        GameMaster master = new GameObject("GameMaster").AddComponent<GameMaster>();
        master.denpaErase = master.gameObject.AddComponent<AudioSource>();
        master.scoreText = NewText("Score : 0", null);
        master.comboText = NewText("Combo : 0", null);
        master.playerLifeText = NewText("", null);
        master.highScoreText = NewText("", null);
        master.resultCanvas = new GameObject("resultCanvas");
        master.resultLabel = NewText("", master.resultCanvas);
        master.scoreResult = NewText("", master.resultCanvas);
        master.HighScoreLabel = NewText("New Record !!", master.resultCanvas);
        master.HighScoreLabel.enabled = false;
        master.resultCanvas.SetActive(false);

        // Prefabs: inactive templates, out of play.
        GameObject particle = new GameObject("particle");
        particle.SetActive(false);
        particle.AddComponent<DestroySelf>();
        Animator clip = particle.AddComponent<Animator>();
        clip.eventFunction = "SelfDestroy";
        clip.eventTime = 0.3f;
        GameObject denpa = new GameObject("denpa");
        denpa.SetActive(false);
        denpa.transform.localScale = new Vector3(0.3f, 0.3f, 1);
        denpa.AddComponent<Denpa>().particle = particle;
        denpa.AddComponent<Collider2D>();

        Enemy ufo = NewUnit<Enemy>("ufo", 3, -1, denpa);
        player hero = NewUnit<player>("player", -3, 1, denpa);
        ufo.mat = new Material();
        ufo.target = hero.gameObject;
        hero.target = ufo.gameObject;
        hero.mainCam = mainCam;

        foreach ((float x, float y, float width, float height) in new[] { (0f, 5.5f, 10f, 1f), (0f, -5.5f, 10f, 1f), (-5.5f, 0f, 1f, 10f), (5.5f, 0f, 1f, 10f) }) {
            GameObject wall = new GameObject("wall");
            wall.transform.position = new Vector3(x, y);
            wall.transform.localScale = new Vector3(width, height, 1);
            wall.AddComponent<Collider2D>();
        }
    }

    static Text NewText(string text, GameObject canvas) {
        GameObject label = new GameObject("Text");
        label.transform.SetParent(canvas?.transform);
        Text component = label.AddComponent<Text>();
        component.text = text;
        return component;
    }

    // A unit of one square unit at (0, y), whose spawn point lies outside it, toward the other side.
    static T NewUnit<T>(string name, float y, float toward, GameObject denpa) where T : UnitManager, new() {
        GameObject unit = new GameObject(name);
        unit.transform.position = new Vector3(0, y);
        unit.AddComponent<Collider2D>();
        T manager = unit.AddComponent<T>();
        manager.denpa = denpa;
        manager.shot = unit.AddComponent<AudioSource>();
        manager.denpaGen = new GameObject("denpaGen");
        manager.denpaGen.transform.SetParent(unit.transform);
        manager.denpaGen.transform.position = new Vector3(0, y + toward * 0.9f);
        return manager;
    }
}
