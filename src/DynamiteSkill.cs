/*
 * Spawns the bomb at the owner's left-hand bone as soon as the skill starts.
 */
using UnityEngine;

public class DynamiteSkill : BombSkill
{
	public override void OnSkillStart ()
	{

        Transform spawnpoint = ownerChar.actorCtrler.aniStateController.aniHandler.aniHandle.transform.Find(Find_char_bone_names.Bone_String[(int)Find_char_bone.lefthand]);
        CreateBomb(spawnpoint);

	}
}
