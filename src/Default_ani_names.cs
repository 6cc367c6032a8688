/*
 * Holds a fixed table that pairs each animation id with its clip name, read in two ways. A walk
 * uses one shared cursor, reset by LoopReady and advanced by GetNextData until the table ends; a
 * lookup by id goes through GetAniStringFromID. The names are written out and not built from the
 * ids, so LEVEL_UP_START maps to "levelup_start".
 */
using System.Collections.Generic;

// The animation clip name of each animation id, walked in order or looked up by id.
public class Default_ani_names
{
	/// <summary>
	/// Table order is the order GetNextData returns; for an id listed twice, the lookup returns the
	/// first name.
	/// </summary>
	static readonly KeyValuePair<CHAR_ANI_INDEX, string>[] s_names = new KeyValuePair<CHAR_ANI_INDEX, string>[]
	{
		new KeyValuePair<CHAR_ANI_INDEX, string>(CHAR_ANI_INDEX.ATTACK01, "attack01"),
		new KeyValuePair<CHAR_ANI_INDEX, string>(CHAR_ANI_INDEX.ATTACK02, "attack02"),
		new KeyValuePair<CHAR_ANI_INDEX, string>(CHAR_ANI_INDEX.ATTACK01_01, "attack01_01"),
		new KeyValuePair<CHAR_ANI_INDEX, string>(CHAR_ANI_INDEX.ATTACK01_02, "attack01_02"),
		new KeyValuePair<CHAR_ANI_INDEX, string>(CHAR_ANI_INDEX.ATTACK01_03, "attack01_03"),
		new KeyValuePair<CHAR_ANI_INDEX, string>(CHAR_ANI_INDEX.ATTACK01_04, "attack01_04"),
		new KeyValuePair<CHAR_ANI_INDEX, string>(CHAR_ANI_INDEX.ATTACK02_01, "attack02_01"),
		new KeyValuePair<CHAR_ANI_INDEX, string>(CHAR_ANI_INDEX.ATTACK02_02, "attack02_02"),
		new KeyValuePair<CHAR_ANI_INDEX, string>(CHAR_ANI_INDEX.ATTACK02_03, "attack02_03"),
		new KeyValuePair<CHAR_ANI_INDEX, string>(CHAR_ANI_INDEX.ATTACK02_04, "attack02_04"),
		new KeyValuePair<CHAR_ANI_INDEX, string>(CHAR_ANI_INDEX.DIE01, "die01"),
		new KeyValuePair<CHAR_ANI_INDEX, string>(CHAR_ANI_INDEX.DIE02, "die02"),
		new KeyValuePair<CHAR_ANI_INDEX, string>(CHAR_ANI_INDEX.BATTLE_STAND, "battle_stand"),
		new KeyValuePair<CHAR_ANI_INDEX, string>(CHAR_ANI_INDEX.IDLE01, "idle01"),
		new KeyValuePair<CHAR_ANI_INDEX, string>(CHAR_ANI_INDEX.IDLE02, "idle02"),
		new KeyValuePair<CHAR_ANI_INDEX, string>(CHAR_ANI_INDEX.SKILL01, "skill01"),
		new KeyValuePair<CHAR_ANI_INDEX, string>(CHAR_ANI_INDEX.SKILL02, "skill02"),
		new KeyValuePair<CHAR_ANI_INDEX, string>(CHAR_ANI_INDEX.SKILL03, "skill03"),
		new KeyValuePair<CHAR_ANI_INDEX, string>(CHAR_ANI_INDEX.Event01, "event01"),
		new KeyValuePair<CHAR_ANI_INDEX, string>(CHAR_ANI_INDEX.Event02, "event02"),
		new KeyValuePair<CHAR_ANI_INDEX, string>(CHAR_ANI_INDEX.Event03, "event03"),
		new KeyValuePair<CHAR_ANI_INDEX, string>(CHAR_ANI_INDEX.DAMAGE, "damage"),
		new KeyValuePair<CHAR_ANI_INDEX, string>(CHAR_ANI_INDEX.Rise, "rise"),
		new KeyValuePair<CHAR_ANI_INDEX, string>(CHAR_ANI_INDEX.RUN, "run"),
		new KeyValuePair<CHAR_ANI_INDEX, string>(CHAR_ANI_INDEX.Stun, "stun"),
		new KeyValuePair<CHAR_ANI_INDEX, string>(CHAR_ANI_INDEX.Generate, "generate"),
		new KeyValuePair<CHAR_ANI_INDEX, string>(CHAR_ANI_INDEX.RA_SKILL_THUNDERATTACK, "ra_skill_thunderattack"),
		new KeyValuePair<CHAR_ANI_INDEX, string>(CHAR_ANI_INDEX.RA_SKILL_SKYPIERCE, "ra_skill_skypierce"),
		new KeyValuePair<CHAR_ANI_INDEX, string>(CHAR_ANI_INDEX.RA_SKILL_PAINSHOT, "ra_skill_painshot"),
		new KeyValuePair<CHAR_ANI_INDEX, string>(CHAR_ANI_INDEX.RA_DODGE_BACKWARD, "ra_dodge_backward"),
		new KeyValuePair<CHAR_ANI_INDEX, string>(CHAR_ANI_INDEX.VICTORY, "victory"),
		new KeyValuePair<CHAR_ANI_INDEX, string>(CHAR_ANI_INDEX.LEVEL_UP_START, "levelup_start"),
	};

	/// <summary>
	/// One cursor is shared by every caller, so two interleaved walks each miss the entries the
	/// other took.
	/// </summary>
	static int s_loopIndex = 0;

	/// <summary>
	/// Needed before each walk; after a finished walk, GetNextData returns false at once until this
	/// runs.
	/// </summary>
	public static void LoopReady()
	{
		s_loopIndex = 0;
	}

	public static bool GetNextData(ref CHAR_ANI_INDEX aniID, ref string aniName)
	{
		// With 32 entries, the 33rd call after LoopReady returns false and leaves both ref
		// arguments as they were.
		if (s_loopIndex >= s_names.Length)
			return false;
		// The first call gives ATTACK01 and "attack01" and moves the cursor to 1.
		aniID = s_names[s_loopIndex].Key;
		aniName = s_names[s_loopIndex].Value;
		++s_loopIndex;
		return true;
	}

	public static string GetAniStringFromID(CHAR_ANI_INDEX aniID)
	{
		// A linear search; an id not in the table gives an empty string.
		foreach (KeyValuePair<CHAR_ANI_INDEX, string> pair in s_names)
		{
			if (pair.Key == aniID)
				return pair.Value;
		}
		return string.Empty;
	}
}
