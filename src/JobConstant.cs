/// <summary>
/// Holds per-job multipliers for attack, defence, HP, MP, attack distance and attack speed, plus
/// swing effect names. Static accessors read the multipliers by indexing each table with the
/// integer value of PC_JOB.
/// </summary>
public class JobConstant
{
	/// <summary>
	/// Each table is ordered Shield, Sword, Magic, HeavyAxe, so the PC_JOB values must map to
	/// indices 0 through 3 in that order.
	/// </summary>
	private static float[] AttackPointParam = new float[]
	{
		0.6f,	// Shield
		1.0f,	// Sword
		1.2f,	// Magic
		0.85f	// HeavyAxe
	};

	private static float[] DefencePointParam = new float[]
	{
		0.8f,	// Shield
		1.0f,	// Sword
		0.75f,	// Magic
		0.85f	// HeavyAxe
	};

	private static float[] HPParam = new float[]
	{
		0.8f,	// Shield
		1.2f,	// Sword
		0.9f,	// Magic
		1.1f	// HeavyAxe
	};

	private static float[] MPParam = new float[]
	{
		0.6f,	// Shield
		0.6f,	// Sword
		0.8f,	// Magic
		1.4f	// HeavyAxe
	};

	private static float[] AttackDistanceParam = new float[]
	{
		1.2f,	// Shield
		1.2f,	// Sword
		4.0f,	// Magic
		1.6f	// HeavyAxe
	};

	private static float[] AttackSpeedParam = new float[]
	{
		4.00f,	// Shield
		2.00f,	// Sword
		2.00f,	// Magic
		2.00f	//HeavyAxe
	};

	static public string[] defaultWeaponEffect_cat = new string[]
	{
		"cat_swing01",
		"cat_swing02",
		"cat_swing03",
		"cat_swing04"
	};
	static public string[] defaultWeaponEffect_bear = new string[]
	{
		"bear_swing01",
		"bear_swing02",
		"bear_swing03",
		"bear_swing04"
	};

	/// <summary>
	/// There is no bounds check, so a job whose integer value lies outside 0 to 3 throws
	/// IndexOutOfRangeException; every accessor below behaves the same way.
	/// </summary>
	static public float AttackPoint(PC_JOB job)
	{
		return AttackPointParam[(int)job];
	}

	static public float DefencePoint(PC_JOB job)
	{
		return DefencePointParam[(int)job];
	}

	static public float HP(PC_JOB job)
	{
		return HPParam[(int)job];
	}

	static public float MP(PC_JOB job)
	{
		return MPParam[(int)job];
	}

	static public float AttackDistance(PC_JOB job)
	{
		return AttackDistanceParam[(int)job];
	}

	static public float AttackSpeed(PC_JOB job)
	{
		return AttackSpeedParam[(int)job];
	}
}
