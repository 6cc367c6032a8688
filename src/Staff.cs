/*
 * A weapon that holds a spawn point and a cone angle and adds no behaviour of its own.
 */
using UnityEngine;

public class Staff : Weapon {
    public Transform spawnPoint;
    public float coneAngle = 1.5f;
}
