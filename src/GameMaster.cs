/*
 * Holds the central game state. It spawns and moves every projectile, tracks score, combo and
 * seconds, writes the UI text, shows the result screen and keeps the high score in a JSON file
 * under streamingAssets. Each projectile is held in denpaList for iteration and in denpaTable for
 * its per-step velocity; DenpaGenerator adds to both and DestroyDenpa removes from both. Once
 * isDoneThisGame is set, spawning, movement and scoring stop, Space reloads the scene and Escape
 * loads Title.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[System.Serializable]
public class RecordScore {
    public ulong highScore = 0;
}

public class GameMaster : MonoBehaviour {
    public static GameMaster instance;
    public GameObject resultCanvas;
    public Text scoreText;
    public Text comboText;
    public Text playerLifeText;
    public Text resultLabel;
    public Text scoreResult;
    public Text highScoreText;
    public Text HighScoreLabel;
    string clearText = "Congratulations !!";
    string loseText = "Game Over";
    public ulong score = 0;
    public int combo = 0;
    public bool isChain;
    public bool gameOver;
    public bool isDoneThisGame;
    /// <summary>
    /// Counted in whole seconds by TimeCount; Denpa resets enemySafeTime to 0 on each ufo hit.
    /// </summary>
    public int regulerTime;
    public int enemySafeTime;
    public AudioSource denpaErase;
    public List<GameObject> denpaList = new List<GameObject>();
    public Dictionary<GameObject, Vector3> denpaTable = new Dictionary<GameObject, Vector3>();
    RecordScore recordScore = new RecordScore();

    void Awake(){
        instance = this;
    }
    // Use this for initialization
    void Start () {
        // The saved record is read here and shown one frame later.
        StartCoroutine(SaveLoad());
        StartCoroutine(TimeCount());
	}

    /// <summary>
    /// Counts whole seconds.
    /// </summary>
    IEnumerator TimeCount() {
        while (true) {
            yield return new WaitForSeconds(1.0f);
            regulerTime++;
            enemySafeTime++;
        }
    }

    //弾幕生成
    public void DenpaGenerator(GameObject denpa, Transform genTransform, Transform target, bool isPlayersDenpa) {
        if (isDoneThisGame) {
            return;
        }
        // Instantiate names the copy with a "(Clone)" suffix, so the name is reset below to let
        // Denpa's name switch match it.
        GameObject instanceDenpa = Instantiate(denpa);
        instanceDenpa.transform.SetParent(genTransform, false);
        //生成地点とターゲットから発射ベクトルを計算
        Vector3 shotAngle =
            (target.position - instanceDenpa.transform.position).normalized;
        //撃った時に弾幕の角度がベクトルに向くやつ
        instanceDenpa.transform.rotation =
            Quaternion.FromToRotation(Vector3.up, shotAngle);
        //座標更新処理用のハッシュに登録
        instanceDenpa.name = denpa.name;
        instanceDenpa.GetComponent<Denpa>().isPlayersDenpa = isPlayersDenpa;
        denpaList.Add(instanceDenpa);
        if (isPlayersDenpa) {
            // Velocity per fixed step is 0.1 units for the player's projectiles and about 0.133
            // for the enemy's.
            denpaTable.Add(instanceDenpa, shotAngle / 10);
        } else {
            denpaTable.Add(instanceDenpa, shotAngle / 7.5f);
        }
    }

    //弾幕削除
    public void DestroyDenpa(GameObject denpa) {
        // Destroy takes effect at the end of the frame, so the component is still readable below.
        denpaList.Remove(denpa);
        denpaTable.Remove(denpa);
        Destroy(denpa);
        if (!denpa.GetComponent<Denpa>().isPlayersDenpa){
            if (!isDoneThisGame) {
                denpaErase.Play();
                combo++;
                WriteComboText(combo);
                score += (ulong)combo;
                // Only enemy projectiles score, adding one point per combo level. At combo 50 the
                // score first gains 50 and is then multiplied by 50.
                if (combo % 50 == 0) {
                    score *= 50;
                }
                scoreText.text = "Score : " + score;
            }
        }
    }

    //コンボのテキスト書く
    public void WriteComboText(int comboCount) {
        comboText.text = "Combo : " + comboCount;
    }

    //ライフテキスト書く
    public void WriteLifeText(int life) {
        playerLifeText.text = "Life : " + life;
    }

    //ゲーム終了したときにやるやつ
    public void ShowResult() {
        // Sets isDoneThisGame, which halts spawning, movement and scoring and enables the restart
        // keys.
        resultCanvas.SetActive(true);
        resultLabel.text = gameOver ? loseText : clearText;
        // A clear multiplies the final score by 100; a loss keeps it as it is.
        score = gameOver ? score : score * 100;
        scoreResult.text = score.ToString();
        isDoneThisGame = true;
        if (CheckHighScore(score)) {
            Save();
        }
    }

    //ハイスコア更新してたらそれの処理をする
    //更新してたらtrueを帰す
    bool CheckHighScore(ulong score) {
        // Strictly greater, so tying the record neither saves it nor flashes the score.
        if (recordScore.highScore < score) {
            HighScore.recordScore = score;
            recordScore.highScore = HighScore.recordScore;
            StartCoroutine(HighScoreColor());
            HighScoreLabel.enabled = true;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Recolors the result score every 0.1 s until the scene is unloaded.
    /// </summary>
    IEnumerator HighScoreColor() {
        while (true) {
            scoreResult.color = new Color(Random.Range(0.0f, 1.0f), Random.Range(0.0f, 1.0f), Random.Range(0.0f, 1.0f));
            yield return new WaitForSeconds(0.1f);
        }
    }

    void Save() {
        string json = JsonUtility.ToJson(recordScore);
        string path = Application.streamingAssetsPath + "/save.json";
        // Passing false overwrites the file instead of appending to it.
        StreamWriter streamWriter = new StreamWriter(path, false);
        streamWriter.WriteLine(json);
        streamWriter.Flush();
        streamWriter.Close();
    }

    IEnumerator SaveLoad() {
        string json = string.Empty;
        string path = Application.streamingAssetsPath + "/save.json";
        FileInfo loadFile = new FileInfo(path);
        StreamReader sr = new StreamReader(loadFile.OpenRead(), System.Text.Encoding.UTF8);
        json = sr.ReadToEnd();
        sr.Close();
        // Waits one frame before parsing, so the high score text appears a frame after Start.
        yield return json;
        recordScore = JsonUtility.FromJson<RecordScore>(json);
        highScoreText.text = "HighScore : " + recordScore.highScore;
    }

	void FixedUpdate () {
        if (denpaList.Count > 0 && !isDoneThisGame) {
            foreach (GameObject denpa in denpaList) {
                denpa.transform.position += denpaTable[denpa];
                // Projectiles also grow by 0.025 in x and y each step.
                denpa.transform.localScale += new Vector3(0.025f, 0.025f, 0);
            }
        }
        if (isDoneThisGame) {
            if (Input.GetKeyDown(KeyCode.Space)) {
                string sceneName = SceneManager.GetActiveScene().name;
                SceneManager.LoadScene(sceneName);
            }else if (Input.GetKeyDown(KeyCode.Escape)) {
                SceneManager.LoadScene("Title");
            }
            
        }
    }
}

/// <summary>
/// A static field, so the last record survives scene reloads.
/// </summary>
public static class HighScore {
    public static ulong recordScore = 0;
}
