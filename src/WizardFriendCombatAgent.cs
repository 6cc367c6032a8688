/*
 * A wizard friend agent whose target refresh ignores the rotate flag and reruns the base list
 * update.
 */
using UnityEngine;

public class WizardFriendCombatAgent : WizardPcCombatAgent {

	
	//------------------------------------------
	public override void UpdateTarget( bool roateTarget){
		
		DoTargetListUpdate( ) ;
	}
}
