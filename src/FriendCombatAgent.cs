/*
 * A friend PC agent whose target refresh ignores the rotate flag and simply reruns the base list
 * update.
 */
using UnityEngine;

public class FriendCombatAgent : PcCombatAgent {

	
	//------------------------------------------
	public override void UpdateTarget( bool roateTarget){
		
		DoTargetListUpdate( ) ;
	}
}
