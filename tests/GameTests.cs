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

    // Loads "main" and runs until the record is read; a quiet saucer fires only when hit.
    static GameMaster LoadMain(bool quiet = true) {
        Load("main");
        if (quiet) {
            Enemy.instance.minTime = 100;
            Enemy.instance.maxTime = 200;
        }
        Frames(0.04f);
        return GameMaster.instance;
    }

    // Waits for the saucer's next shot and cancels it with one of the player's.
    static void Cancel(GameMaster master) {
        Assert.True(Until(() => master.denpaList.Count > 0));
        Press(KeyCode.Space);
        Assert.True(Until(() => master.denpaList.Count == 0));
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
        // Half the in-game rate: half a unit of travel a second.
        Assert.Equal(0.5, travelled, 2);
        bool quit = false;
        Application.quitting += () => quit = true;
        Press(KeyCode.Escape);
        Assert.True(quit);
        Press(KeyCode.Space);
        Assert.Equal("main", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void SpaceFiresTowardTheSaucerWithTheShotSoundButNotAfterTheEnd() {
        GameMaster master = LoadMain();
        player hero = player.instance;
        Press(KeyCode.Space);
        GameObject shot = Assert.Single(master.denpaList);
        Assert.True(shot.GetComponent<Denpa>().isPlayersDenpa);
        Assert.Equal(hero.denpaGen.transform.position, shot.transform.position);
        Assert.Equal(new Vector3(0, 0.1f), master.denpaTable[shot]);
        Assert.Equal(1, hero.shot.timesPlayed);
        master.ShowResult();
        Press(KeyCode.Space);
        Assert.Single(master.denpaList);
        Assert.Equal(1, hero.shot.timesPlayed);
    }

    [Fact]
    public void SaucerFiresTowardThePlayerBetweenMinTimeAndMaxTime() {
        GameMaster master = LoadMain(quiet: false);
        Assert.False(Until(() => master.denpaList.Count > 0, 0.9f));
        Assert.True(Until(() => master.denpaList.Count > 0, 1.2f));
        GameObject shot = Assert.Single(master.denpaList);
        Assert.False(shot.GetComponent<Denpa>().isPlayersDenpa);
        Assert.Equal(new Vector3(0, -1 / 7.5f), master.denpaTable[shot]);
        Assert.Equal(1, Enemy.instance.shot.timesPlayed);
    }

    [Fact]
    public void ProjectilesMoveAndGrowEachStepAndLeaveAtABoundary() {
        GameMaster master = LoadMain();
        player.instance.life = 100;
        Press(KeyCode.Space);
        Transform shot = master.denpaList[0].transform;
        Vector3 from = shot.position, scale = shot.localScale;
        Engine.Frame();
        Assert.Equal(from.y + 0.1f, shot.position.y, 4);
        Assert.Equal(scale.x + 0.025f, shot.localScale.x, 4);
        // The saucer's answer passes the player, who outlives it, and reaches the bottom boundary.
        Assert.True(Until(() => master.denpaList.Count > 0 && !master.denpaList[0].GetComponent<Denpa>().isPlayersDenpa));
        GameObject stray = master.denpaList[0];
        Assert.True(Until(() => !master.denpaList.Contains(stray)));
        Engine.Frame();
        Assert.DoesNotContain(stray.GetComponent<Denpa>(), UnityEngine.Object.FindObjectsOfType<Denpa>());
        Assert.Equal(4, UnityEngine.Object.FindObjectsOfType<Collider2D>().Count(c => c.gameObject.name == "wall"));
    }

    [Fact]
    public void APlayerHitCostsTheSaucerALifeAndStartsACounterBurst() {
        GameMaster master = LoadMain();
        Frames(1.5f);
        Assert.Equal(1, master.enemySafeTime);
        Assert.Equal(1, master.regulerTime);
        player.instance.life = 100;
        Press(KeyCode.Space);
        GameObject shot = master.denpaList[0];
        Assert.True(Until(() => Enemy.instance.life == 5));
        Assert.DoesNotContain(shot, master.denpaList);
        Assert.Equal(0, master.enemySafeTime);
        Assert.True(Enemy.instance.isDamage);
        Frames(0.5f);
        Assert.Equal(4, Enemy.instance.shot.timesPlayed);
        Assert.True(Enemy.instance.isCounter);
        Frames(1);
        Assert.False(Enemy.instance.isCounter);
    }

    [Theory]
    [InlineData(6, 1, 4, 0.8f)]
    [InlineData(3, 2, 16, 0.8f)]
    [InlineData(3, 3, 16, 0.8f)]
    [InlineData(3, 4, 16, 0.8f)]
    [InlineData(2, 1, 20, 0.5f)]
    public void TheHitSizesTheBurstByLifeAndLiveProjectilesAndShrinksTheIntervals(int life, int live, int burst, float factor) {
        LoadMain();
        Enemy.instance.life = life;
        for (int i = 0; i < live; i++) {
            Press(KeyCode.Space);
        }
        Assert.True(Until(() => Enemy.instance.isCounter));
        Assert.Equal(burst, Enemy.instance.countorShotCount);
        Assert.Equal(100 * factor, Enemy.instance.minTime, 3);
        Assert.Equal(200 * factor, Enemy.instance.maxTime, 3);
    }

    [Fact]
    public void NoLifeIsLostDuringACounterAttack() {
        GameMaster master = LoadMain();
        Enemy.instance.isCounter = true;
        Press(KeyCode.Space);
        Assert.True(Until(() => master.denpaList.Count == 0));
        Assert.Equal(6, Enemy.instance.life);
    }

    [Fact]
    public void AnEnemyHitCostsThePlayerALifeResetsTheComboAndShakesTheCamera() {
        GameMaster master = LoadMain(quiet: false);
        master.combo = 5;
        Vector3 camera = player.instance.mainCam.transform.position;
        Assert.True(Until(() => player.instance.life == 2));
        Assert.Equal("Life : 2", master.playerLifeText.text);
        Assert.Equal(0, master.combo);
        Assert.Equal("Combo : 0", master.comboText.text);
        Assert.NotEqual(camera, player.instance.mainCam.transform.position);
        Assert.False(master.isDoneThisGame);
    }

    [Fact]
    public void OppositeProjectilesCancelWithAParticleBetweenAndScoreTheCombo() {
        GameMaster master = LoadMain(quiet: false);
        Cancel(master);
        DestroySelf[] particles = UnityEngine.Object.FindObjectsOfType<DestroySelf>();
        Assert.Equal(2, particles.Length);
        Assert.All(particles, p => Assert.InRange(p.transform.position.y, -2f, 2f));
        Assert.Equal("Combo : 1", master.comboText.text);
        Assert.Equal("Score : 1", master.scoreText.text);
    }

    [Fact]
    public void EveryFiftiethComboMultipliesTheScoreByFifty() {
        GameMaster master = LoadMain(quiet: false);
        master.combo = 48;
        master.score = 10;
        Cancel(master);
        Assert.Equal(59UL, master.score);
        Cancel(master);
        Assert.Equal("Combo : 50", master.comboText.text);
        Assert.Equal("Score : 5450", master.scoreText.text);
    }

    [Fact]
    public void ParticlesLeaveWhenTheirAnimationCallsSelfDestroy() {
        Cancel(LoadMain(quiet: false));
        Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<DestroySelf>());
        Frames(0.4f);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<DestroySelf>());
    }

    [Fact]
    public void TheSaucersLastLifeGivesEightBurstsCongratulationsAndAFade() {
        GameMaster master = LoadMain();
        Enemy.instance.life = 1;
        master.score = 7;
        Press(KeyCode.Space);
        Assert.True(Until(() => master.isDoneThisGame));
        Assert.Equal("Congratulations !!", master.resultLabel.text);
        Assert.Equal("700", master.scoreResult.text);
        Frames(4);
        Assert.Equal(8, master.denpaErase.timesPlayed);
        Assert.True(Enemy.instance.mat.color.a <= 0);
    }

    [Fact]
    public void ThePlayersLastLifeEndsTheGameAndARecordFlashesAndIsSaved() {
        GameMaster master = LoadMain(quiet: false);
        player.instance.life = 1;
        master.score = 5;
        Assert.True(Until(() => master.gameOver));
        Assert.Contains(master.resultLabel, UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>());
        Assert.Equal("Game Over", master.resultLabel.text);
        Assert.Equal("5", master.scoreResult.text);
        Assert.Equal("Life : 0", master.playerLifeText.text);
        Assert.True(master.HighScoreLabel.enabled);
        Color flash = master.scoreResult.color;
        Frames(0.2f);
        Assert.NotEqual(flash, master.scoreResult.color);
        Assert.Equal("{\"highScore\":5}", File.ReadAllText(savePath).Trim());
    }

    [Fact]
    public void AScoreNotAboveTheRecordLeavesSaveJsonAlone() {
        File.WriteAllText(savePath, "{\"highScore\":1000}");
        GameMaster master = LoadMain();
        master.gameOver = true;
        master.score = 1000;
        master.ShowResult();
        Assert.False(master.HighScoreLabel.enabled);
        Assert.Equal("{\"highScore\":1000}", File.ReadAllText(savePath));
    }

    [Fact]
    public void TheRecordIsReadFromSaveJsonWhenMainStarts() {
        File.WriteAllText(savePath, "{\"highScore\":42}");
        Assert.Equal("HighScore : 42", LoadMain().highScoreText.text);
    }

    [Fact]
    public void AfterTheGameSpacePlaysMainAgainAndEscapeReturnsToTitle() {
        GameMaster first = LoadMain();
        first.ShowResult();
        Press(KeyCode.Space);
        Assert.Equal("main", SceneManager.GetActiveScene().name);
        Assert.NotSame(first, GameMaster.instance);
        GameMaster.instance.ShowResult();
        Press(KeyCode.Escape);
        Assert.Equal("Title", SceneManager.GetActiveScene().name);
    }
}
