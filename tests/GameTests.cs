using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests : IDisposable {
    static readonly string savePath = Application.streamingAssetsPath + "/save.json";
    readonly string saved = File.ReadAllText(savePath);

    public void Dispose() {
        File.WriteAllText(savePath, saved);
    }

    static void Frames(float seconds) {
        for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++) {
            Engine.Frame();
        }
    }

    static bool Until(Func<bool> done, float seconds = 5) {
        for (int i = 0; i < seconds / Time.deltaTime && !done(); i++) {
            Engine.Frame();
        }
        return done();
    }

    static void Press(KeyCode key) {
        Input.Press(key);
        Engine.Frame();
    }

    static void Load(string scene) {
        Scenes.Register();
        SceneManager.LoadScene(scene);
        Engine.Frame();
    }

    [Fact]
    public void TitleBobsAtHalfRateSpaceStartsMainEscapeQuits() {
        Load("Title");
        Engine.Frame();
        Transform ufo = UnityEngine.Object.FindObjectsOfType<TitleUFO>().Single().transform;
        float travelled = 0, y = ufo.position.y;
        for (int i = 0; i < 50; i++) {
            Engine.Frame();
            travelled += Math.Abs(ufo.position.y - y);
            y = ufo.position.y;
        }
        Assert.Equal(0.5, travelled, 2);
        bool quit = false;
        Application.quitting += () => quit = true;
        Press(KeyCode.Escape);
        Assert.True(quit);
        Press(KeyCode.Space);
        Assert.Equal("main", SceneManager.GetActiveScene().name);
    }
}
