/*
 * Decides what a projectile does on entering another trigger, based on the other object's name. It
 * costs the player a life and the combo, damages the ufo and arms its counter-volley, cancels an
 * opposing projectile, or is removed on anything else. Removals go through GameMaster.DestroyDenpa
 * so its list and velocity table stay in step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Denpa : MonoBehaviour {
    public bool isPlayersDenpa;
    public GameObject particle;

    private void OnTriggerEnter2D(Collider2D collision) {
        switch (collision.gameObject.name) {
            case "player":
                if (!GameMaster.instance.gameOver) {
                    // Checked before the decrement, so a player at 1 life ends the game and the
                    // life text then shows 0.
                    if (player.instance.life <= 1) {
                        GameMaster.instance.gameOver = true;
                        GameMaster.instance.ShowResult();
                    }
                    player.instance.isDamage = true;
                    player.instance.life--;
                    GameMaster.instance.combo = 0;
                    GameMaster.instance.WriteLifeText(player.instance.life);
                    GameMaster.instance.WriteComboText(0);
                }
                break;
            case "ufo":
                Enemy.instance.isDamage = true;
                GameMaster.instance.enemySafeTime = 0;
                if (Enemy.instance.life <= 1) {
                    // Run on GameMaster because this projectile is destroyed below, which would
                    // stop its own coroutines.
                    GameMaster.instance.StartCoroutine(explosion(collision));
                    GameMaster.instance.ShowResult();
                }
                // Enemy life drops only when no counter is running, so hits during a volley or its
                // cooldown only shake the ufo.
                if (!Enemy.instance.isCounter) {
                    // Volley size, using life before this hit. Life 6 gives 1×4=4 shots, life 3
                    // with 2 live projectiles gives 4×4=16, and life 2 gives at least 5×4=20.
                    Enemy.instance.countorShotCount = GameMaster.instance.denpaList.Count;
                    if (Enemy.instance.life > 3) {
                        Enemy.instance.countorShotCount = 1;
                    } else if (Enemy.instance.countorShotCount < 4) {
                        Enemy.instance.countorShotCount = 4;
                    }
                    if (Enemy.instance.life <= 2 && Enemy.instance.countorShotCount < 5) {
                        Enemy.instance.countorShotCount = 5;
                    }
                    Enemy.instance.countorShotCount *= 4;
                    Enemy.instance.isCounter = true;
                    Enemy.instance.life--;
                    // This narrows the fire interval range after the hit. For example, 1–2 s
                    // becomes 0.8–1.6 s, or the range halves once life falls to 1 or below.
                    if (Enemy.instance.life <= 1) {
                        Enemy.instance.minTime = Enemy.instance.minTime * 0.5f;
                        Enemy.instance.maxTime = Enemy.instance.maxTime * 0.5f;
                    } else {
                        Enemy.instance.minTime = Enemy.instance.minTime * 0.8f;
                        Enemy.instance.maxTime = Enemy.instance.maxTime * 0.8f;
                    }
                }
                GameMaster.instance.DestroyDenpa(this.gameObject);
                break;
            case "denpa":
                // Unity calls this on both projectiles, so each one removes the other in its own
                // call.
                if (collision.gameObject.GetComponent<Denpa>().isPlayersDenpa != isPlayersDenpa) {
                    GameObject par = Instantiate(particle);
                    par.transform.position = Vector3.Lerp(collision.transform.position, transform.position, 0.5f);
                    GameMaster.instance.DestroyDenpa(collision.gameObject);
                }
                break;
            default:
                // Anything unnamed here, such as a boundary, removes this projectile.
                GameMaster.instance.DestroyDenpa(this.gameObject);
                break;
        }
    }

    /// <summary>
    /// Eight bursts 0.5 s apart, each within one unit of the ufo in x and y, parented to it and
    /// played with the erase sound.
    /// </summary>
    private IEnumerator explosion(Collider2D collision) {
        for (int i = 0; i < 8; i++) {
            GameObject effect = Instantiate(particle);
            float randX = Random.Range(collision.transform.position.x - 1.0f, collision.transform.position.x + 1.0f);
            float randY = Random.Range(collision.transform.position.y - 1.0f, collision.transform.position.y + 1.0f);
            effect.transform.SetParent(collision.transform);
            Vector3 randVec = new Vector3(randX, randY, collision.transform.position.z - 1.0f);
            effect.transform.position = randVec;
            GameMaster.instance.denpaErase.volume = 1.0f;
            GameMaster.instance.denpaErase.Play();
            yield return new WaitForSeconds(0.5f);
        }
    }
}
