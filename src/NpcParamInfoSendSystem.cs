using UnityEngine;
using System.Xml.Serialization;

// npc를 load해줄때 필요한 여러가지 parameter등을 담는 객체.
public class NpcLoadParameter
{
	public int NpcTypeID;
	public Vector3 pos = Vector3.zero; // 생성 위치
	public Quaternion rot = Quaternion.identity; // 생성방향
	/// <summary>
	/// Runs before the NPC is added to NpcManager; cbFunc runs after it is added. Both receive
	/// boxingObj.
	/// </summary>
	public AfterCreateCallBack cbBefroeAdd;
	public AfterCreateCallBack cbFunc;
	public Transform parent; // 상정 위치
	/// <summary>
	/// 0 means keep the default parameters. Any other value is applied to NpcInfo before
	/// Initialize.
	/// </summary>
	public int paramID=0;
	public object boxingObj;									// 인자 박싱으로 연결해줄 Object
}

public class EnemyPCLoadParameter
{
	
	public PC_JOB job;
	public Vector3 pos = Vector3.zero; // 생성 위치
	public Quaternion rot = Quaternion.identity; // 생성방향
	public AfterCreateCallBack cbBefroeAdd;
	public AfterCreateCallBack cbFunc;
	public Transform parent; // 상정 위치
	public object boxingObj;
	
	/// <summary>
	/// Used to build the enemy prefab file name. Unmatched jobs give an empty string.
	/// </summary>
	public string jobString
	{
		get
		{
			switch(job)
			{
			case PC_JOB.CAT:
				return "Cat";
			case PC_JOB.CHIPMUNK:
				return "Chipmunk";
			case PC_JOB.BEAR:
				return "Bear";
			}
			return string.Empty;
		}
	}
}
