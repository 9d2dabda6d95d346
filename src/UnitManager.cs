/*
 * Fields shared by player and Enemy: projectile prefab, spawn point, aim target, life, damage flag
 * and shot sound.
 */
using UnityEngine;

public class UnitManager : MonoBehaviour
{
    public GameObject denpa;
    public GameObject denpaGen;
    public GameObject target;
    public int life;
    public float noHitTime;
    public bool isDamage;
    public AudioSource shot;
}
