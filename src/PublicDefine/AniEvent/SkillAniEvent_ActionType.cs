/*
 * Three action choices; all is 0, so an unset value selects all.
 */
using UnityEngine;

namespace PublicDefine.AniEvent {
public enum SkillAniEvent_ActionType
{
	all,
	damage_only,
	effect_only,
};
}
