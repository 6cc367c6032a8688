/*
 * Arena variant of the coin.
 */
using UnityEngine;

public class DropStarTrigger : DropCoinTrigger
{
	public override void FireTrigger()
	{
		// Does not call the base FireTrigger. The value goes to the arena scene's star count
		// instead of mission leaves, and the effect is always created with an amount of 1. The
		// cast assumes the current scene main is an ArenaSceneMain.
		ArenaSceneMain arena = (ArenaSceneMain)SystemManager.Instance.sceneMain;
		arena.AddDropStar(m_coinValue);

		EffectManager.Instance.CreateCoinEffect(transform.position, 1, 0);

		Destroy(gameObject);
	}
}
