/*
 * Serializable record pairing a talker with an index into a dialog array, plus a slot for the
 * speech balloon shown at runtime.
 */
using UnityEngine;

using System;

[Serializable]
public class TalkBoxInfo
{
	public BaseCharInfo m_talker;
	public int m_dialogArrayIndex;

	//실시간 조작
	public TalkBaloon m_baloon;
}
