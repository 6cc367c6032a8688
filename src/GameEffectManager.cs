/*
 * Keeps a character's active game effects and drives them each update in three steps. First,
 * effects whose life has ended are queued. Next, the queued effects are removed from the list,
 * released and destroyed. Finally, the remaining effects are updated. Queueing keeps the list from
 * being changed while it is enumerated. Effects can be found by exact runtime type or by any of
 * their GameEffectType tags, and pause calls are passed on to every effect.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameEffectManager {
	private List<BaseGameEffect> m_listEffects 	   = new List<BaseGameEffect>();
	private Queue<BaseGameEffect> m_queDelete      = new Queue<BaseGameEffect>();

    public void AddEffect(BaseGameEffect ge) {
        m_listEffects.Add(ge);
    }

	public void RemoveEffect(BaseGameEffect ge) {
		// An effect that is not in the list is ignored, so its ReleaseEffect is not called a
		// second time. Unlike the update path, this does not destroy the component.
		if (!m_listEffects.Contains(ge)) {
			return;
		}

		m_listEffects.Remove(ge);
		if (ge != null) {
			ge.ReleaseEffect();
		}
	}

    public void RemoveAllEffect() {
        // Iterates over a copy because RemoveEffect changes the list.
        BaseGameEffect[] geArray = m_listEffects.ToArray();
        for (int i = 0; i < geArray.Length; i++) {
            RemoveEffect(geArray[i]);
        }
    }

    public void UpdateGameEffect() {
        foreach (BaseGameEffect ge in m_listEffects) {
            if (ge.isLifeEnd()) {
                m_queDelete.Enqueue(ge);
            }
        }

        while (m_queDelete.Count != 0) {
            BaseGameEffect ge = m_queDelete.Dequeue();
            m_listEffects.Remove (ge);
            ge.ReleaseEffect();
            GameObject.Destroy(ge);
        }

        foreach (BaseGameEffect ge in m_listEffects) {
            ge.UpdateGE();
        }
    }

	public BaseGameEffect FindContent(System.Type type) {
		foreach (BaseGameEffect ge in m_listEffects) {
			// Matches the exact type only, so asking for SlowDown does not return an IceSlowDown.
			if (type == ge.GetType()) 
				return ge;
		}
		return null;
	}

	public BaseGameEffect FindGE_Type(GameEffectType type) {
		foreach (BaseGameEffect ge in m_listEffects) {
			List<GameEffectType> geTypes = ge.types;
			foreach (GameEffectType gType in geTypes) {
				// Returns the first effect in list order that carries the tag.
				if (type == gType)
					return ge;
			}
		}

		return null;
	}

    public void GamePause() {
        foreach (BaseGameEffect ge in m_listEffects) {
            ge.GamePause();
        }
    }
}
