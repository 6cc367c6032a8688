/*
 * Declares service kinds with explicit ints; default(ServiceType) is None, 0.
 */
using UnityEngine;

#region HTTP Header

public enum ServiceType : int
{
	None = 0,

	KakaoTalk = 1,
	GameForge = 2,
	IxtaNo = 3,
	Common = 4,
}

#endregion
