/*
 * Contact-trigger base that adds a serialized Observer, which subclasses such as NpcPopTrigger
 * register on spawned NPCs.
 */
using UnityEngine;

public class ObserverTirgger : BaseContectTrigger
{
	[SerializeField]
	protected Observer observer;
}
