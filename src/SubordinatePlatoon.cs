/*
 * Serializable holders: one wraps an NPC info, the other keeps a first-in, first-out queue of
 * those wrappers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class SubordinateInfo {
	public NpcInfo	m_char;
}


/// <summary>
/// 부하 리스트
/// </summary>
[System.Serializable]
public class SubordinatePlatoon {
    public Queue<SubordinateInfo> m_queSubordinate = new Queue<SubordinateInfo>();
}
