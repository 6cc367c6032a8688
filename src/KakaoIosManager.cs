/*
 * Adds nothing to KakaoManager beyond an empty constructor.
 */
using UnityEngine;

public class KakaoIosManager : KakaoManager
{
	public KakaoIosManager()
	{
	}
}
