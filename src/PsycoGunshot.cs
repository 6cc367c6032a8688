/*
 * Declares nothing of its own, so all of its behaviour comes from BulletSkill.
 */
using UnityEngine;

public class PsycoGunshot : BulletSkill
{
}
