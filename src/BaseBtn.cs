/*
 * Declares button input states and colour gradient modes; push and normal reuse values.
 */
using UnityEngine;

public enum BtnState
{
	none,
	down,
	press,
	up,
	/// <summary>
	/// push shares down's value (1) and normal shares press's value (2), so each pair compares
	/// equal.
	/// </summary>
	push = down,
	normal = press,
}

public enum COLOR_GRADUAL_TYPE
{
	CLAMP,
	LOOP,
	REVERSE,
}
