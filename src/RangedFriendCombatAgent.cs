/*
 * A ranged friend agent whose target refresh ignores the rotate flag and reruns the base list
 * update.
 */
using UnityEngine;

public class RangedFriendCombatAgent : RangedPcCombatAgent {

	//------------------------------------------
	public override void UpdateTarget( bool roateTarget){
		
		DoTargetListUpdate( ) ;
	}
}
