/*
 * Relays arena kills to the Arena_Rule fetched in Start from the same GameObject: each decrease
 * passes on the remaining count, and the final trigger does nothing.
 */
using UnityEngine;

public class ArenaConditionObserver : AliveConditionObserver
{
    public Arena_Rule m_rule;

	void Start () 
    {
        m_rule = GetComponent<Arena_Rule>();	
	}
	
    protected override void OnRemainDecreased(BaseCharInfo charInfo)
    {
        m_rule.OnArenaMobKilled(charInfo, this.remainCount);
    }

    protected override void FireTrigger(BaseCharInfo charInfo)
    {
    }
}
