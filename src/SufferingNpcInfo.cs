/*
 * An NPC that sets a flag once the main PC comes within the judge range, and that uses a
 * NoEffectReceiver for game effects.
 */
using UnityEngine;

public class SufferingNpcInfo : NpcInfo {
	
	[SerializeField]
	bool			m_insideJudgement = false;
	[SerializeField]
	float			m_judgeRange = 12.0f;
	
	public bool insideJudgement
	{
		get { return m_insideJudgement;	}
	}
	
	public void CheckInsideJudgement()
	{
		if (insideJudgement) return;
		
		Vector3 mainPCPos = SystemManager.Instance.characterSceneMain.mainPC.transform.position;
		float dist = Vector3.Distance(transform.position, mainPCPos);
		// With range 12, a distance of 11.9 sets the flag. Once set it stays set, because the
		// check returns early.
		if (dist < m_judgeRange)
		{
			m_insideJudgement = true;
		}
	}
	
	protected override void CreateGameEffectReceiver()
	{
		m_geReceiver = new NoEffectReceiver();
	}
} // SufferingNpcInfo
