/*
 * Handles player input and hit feedback. Space fires a projectile at target, and a damage flag set
 * by Denpa shakes the main camera for 0.5 s before putting it back; both stop once the game is
 * done.
 */
using UnityEngine;

public class player : UnitManager {
    public static player instance;
    public GameObject mainCam;
    Vector3 mainCamOrigin;
    float shakeTimer = 0.5f;

    private void Start() {
        mainCamOrigin = mainCam.transform.position;
        instance = this;
        life = 3;
        noHitTime = 1.0f;
        // GameMaster.instance is set in its Awake, which Unity runs before any Start.
        GameMaster.instance.WriteLifeText(life);
    }

    /// <summary>
    /// The camera jitters within 0.1 units of its start position each frame until shakeTimer runs
    /// out.
    /// </summary>
    public void DamageEffect() {
        Vector3 newPos = new Vector3(Random.Range(mainCamOrigin.x - 0.1f, mainCamOrigin.x + 0.1f),
                                     Random.Range(mainCamOrigin.y - 0.1f, mainCamOrigin.y + 0.1f),
                                     mainCamOrigin.z);
        mainCam.transform.position = newPos;
        shakeTimer -= Time.deltaTime;
    }

    void Update () {
        if (!GameMaster.instance.isDoneThisGame) {
            //発射
            if (Input.GetKeyDown(KeyCode.Space)) {
                //生成処理呼び出す
                GameMaster.instance.DenpaGenerator(denpa, denpaGen.transform, target.transform, true);
                shot.Play();
            }
            if (isDamage) {
                if (shakeTimer > 0.0f) {
                    DamageEffect();
                } else {
                    mainCam.transform.position = mainCamOrigin;
                    shakeTimer = 0.5f;
                    isDamage = false;
                }
            }
        }
    }
}
