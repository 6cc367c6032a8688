/*
 * An NpcInfo that uses a NoEffectReceiver in place of the default game effect receiver.
 */
using UnityEngine;

public class ProtectedActor : NpcInfo
{
	public override void DecreaseHP(int dec)
	{
		base.DecreaseHP(dec);
	}
	
	protected override void CreateGameEffectReceiver()
	{
		m_geReceiver = new NoEffectReceiver();
	}

}
