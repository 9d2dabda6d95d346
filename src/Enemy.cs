/*
 * Drives the ufo: it fires at target on a random timer between minTime and maxTime, runs a rapid
 * counter-volley when Denpa sets isCounter, shakes while damaged and otherwise bobs. Firing stops
 * once the game is done, but the damage shake keeps running so the final fade can finish.
 */
using UnityEngine;

public class Enemy : UnitManager
{
    public static Enemy instance;
    public float minTime = 1.0f;
    public float maxTime = 2.0f;
    public float shakeTimer = 0.5f;
    float shotTime;
    float counterShotWaitTime = 0.025f;
    public Animator anim;
    public Material mat;
    Vector3 origin;
    Color fade;
    public int countorShotCount;
    public bool isCounter;
    bool isDoneWait;

    /// <summary>
    /// Life 6 is set in Awake so instance and life are ready before any Start runs.
    /// </summary>
    private void Awake() {
        instance = this;
        life = 6;
        noHitTime = 1.0f;
    }

    // Use this for initialization
    void Start () {
        origin = transform.position;
        fade = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        mat.color = fade;
        shotTime = Random.Range(minTime, maxTime);
    }

    public void DamageEffect() {
        Vector3 newPos = new Vector3(Random.Range(origin.x - 0.1f, origin.x + 0.1f),
                                     Random.Range(origin.y - 0.1f, origin.y + 0.1f),
                                     origin.z);
        transform.position = newPos;
        shakeTimer -= Time.deltaTime;
    }

    void FixedUpdate () {
        if (!GameMaster.instance.isDoneThisGame) {
            if (shotTime > 0.0f) {
                shotTime -= Time.deltaTime;
            } else {
                shotTime = Random.Range(minTime, maxTime);
                GameMaster.instance.DenpaGenerator(denpa, denpaGen.transform, target.transform, false);
                shot.Play();
            }

            if (isCounter) {
                if (countorShotCount > 0) {
                    // Counter shots alternate waiting and firing. At Unity's default 0.02 s fixed
                    // step, the 0.025 s wait runs out on the second step and the shot fires on the
                    // third.
                    if (!isDoneWait) {
                        counterShotWaitTime -= Time.deltaTime;
                        if (counterShotWaitTime <= 0.0f) {
                            isDoneWait = true;
                        }
                    } else {
                        GameMaster.instance.DenpaGenerator(denpa, denpaGen.transform, target.transform, false);
                        shot.Play();
                        countorShotCount--;
                        counterShotWaitTime = 0.025f;
                        isDoneWait = false;
                    }
                } else {
                    // After the volley, a 1 s cooldown passes before another hit can arm a counter
                    // or cost life.
                    if (noHitTime > 0.0f) {
                        noHitTime -= Time.deltaTime;
                    } else {
                        isCounter = false;
                        noHitTime = 1.0f;
                    }
                }
            }
        }
        if (isDamage) {
            if (shakeTimer >  0.0f) {
                // Only the fatal hit fades the ufo. The shake after dropping to 1 life resets the
                // timer to 2 s, so the last shake lowers alpha by 0.05 per step and reaches 0
                // after 20 steps.
                if (life <= 0) {
                    fade.a -= 0.05f;
                    mat.color = fade;
                }
                DamageEffect();
            } else {
                transform.position = origin;
                shakeTimer = life <= 1 ? 2.0f : 0.5f;
                isDamage = false;
            }
        } else if (!GameMaster.instance.isDoneThisGame) {
            this.transform.position = new Vector3(transform.position.x, origin.y + Mathf.PingPong(Time.time, 0.25f), transform.position.z);
        }   
	}
}
