/*
 * Adds no behaviour of its own and acts as a plain SkillBullet.
 */
using UnityEngine;

public class FireshotBullet : SkillBullet
{
}
