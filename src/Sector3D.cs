/*
 * Tracks which characters stand inside one box of the world and switches NPC processing on or off
 * depending on how relevant the box is to the player. UpdateState picks a state from the player's
 * position, the camera frustum and occupancy. Each change runs UpdateSlave, which toggles NPC FSM
 * agents, actors, life UI and shadows. The query methods scan only this sector's living members
 * and fold their results into accumulators the caller owns.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Sector3D : Box3D
{
	/// <summary>
	/// A sector in the camera view counts as Cam_Active only while its centre is less than 40 units
	/// from the player.
	/// </summary>
	const float c_maxActiveDistance = 40;
	SectorState m_state;
	public SectorState state
	{
		get { return m_state; }
	}

	QuarterViewCamCtrler m_camCtrler;


	public int Count
	{
		get { return m_list.Count; }
	}

	public Color color
	{
		get { return m_color; }
	}
	Color m_color = Color.white;

	public QuarterViewCamCtrler camCtrler
	{
		get
		{
			if (m_camCtrler == null)
			{
				CharacterSceneMain main = SystemManager.Instance.characterSceneMain;
				if (main != null &&
					main.CamVib != null)
					m_camCtrler = main.CamVib.camCtrler;
			}
			return m_camCtrler;
		}
	}

	SecterSearchingType m_searchingType;
	Bounds m_bounds;

	HashSet<BaseCharInfo> m_list = new HashSet<BaseCharInfo>();

	/// <summary>
	/// Set in Guard and Arena missions, where UpdateState treats the sector as PC_Active wherever
	/// the player is.
	/// </summary>
	bool m_activeAlways = false;

	static SystemManager m_sysMgr;
	static SceneController m_sceneCtrl;
	UserInfoSystem m_userInfo;

	public Sector3D(Vector3 inf, Vector3 sup, SecterSearchingType searchingType)
		: base(inf, sup)
	{
		m_searchingType = searchingType;

		m_bounds = new Bounds(center, size);

		m_sysMgr = SystemManager.Instance;
		m_sceneCtrl = SceneController.Instance;

		m_userInfo = m_sysMgr.userInfo;


		if (m_sysMgr.sceneMain.sceneid == SCENE_ID.Mission)
		{
			MissionSceneMain main = m_sysMgr.missionSceneMain;

			switch (main.m_RuleMgr.rule.missoinType)
			{
				case MissionType.Guard:
				case MissionType.Arena:
					m_activeAlways = true;
					break;
				default:
					m_activeAlways = false;
					break;
			}
		}
		else
			m_activeAlways = false;
	}
	/// <summary>
	/// Adds the character only when its position lies inside the box. Add always returns true, so
	/// the result reports containment.
	/// </summary>
	public bool CheckInside(BaseCharInfo charInfo)
	{
		if (intersect(((Component)charInfo).transform.position) == false)
			return false;

		if (Add(charInfo) == false)
			return false;

		return true;
	}
	public bool Add(BaseCharInfo charInfo)
	{
		m_list.Add(charInfo);

		// A character joining a sector that is already PC_Active is switched on at once, because
		// UpdateSlave runs only when the state changes.
		if (m_state == SectorState.PC_Active)
		{
			UpdateSlaveSingle((NpcInfo)charInfo, true, true);
		}

		return true;
	}

	public bool Remove(BaseCharInfo charInfo)
	{
		m_list.Remove(charInfo);
		return true;
	}

	public void Clear()
	{
		m_list.Clear();
	}

	public int GetCount()
	{
		return m_list.Count;
	}

	static bool Predicater(BaseCharInfo a, BaseCharInfo b)
	{
		return a == b ? true : false;
	}

	public void UpdateState()
	{
		// In a mission scene, a PC_Active sector skips re-evaluation entirely while scenemaRunning
		// is false.
		if (m_state == SectorState.PC_Active && m_sceneCtrl.IsMissionScene && !m_sysMgr.scenemaRunning)
			return;

		BaseCharInfo user = m_userInfo.user;

		if (user == null)
			return;

		SectorState state = SectorState.None;
		Color color = Color.white;

		if (m_activeAlways || CheckActive(user.m_SelfTransform.position))
		{
			state = SectorState.PC_Active;
			color = Color.yellow;
		}
		else
		{
			QuarterViewCamCtrler camCtrler = this.camCtrler;
			if (camCtrler.TestFrustumInside(m_bounds) &&
				(m_bounds.center - user.m_SelfTransform.position).magnitude < c_maxActiveDistance)
			{
				if (m_state != SectorState.PC_Active)
				{
					state = SectorState.Cam_Active;
					color = Color.red;
				}
			}
			else if (this.Count != 0)
			{
				if (m_state != SectorState.PC_Active && m_state != SectorState.Cam_Active)
				{
					state = SectorState.Target_Have;
					color = Color.blue;
				}
			}
		}

		// None means no change applies, so the state only climbs from Target_Have to Cam_Active to
		// PC_Active. A PC_Active sector that leaves the player's reach keeps its state, and a
		// Cam_Active one never falls back to Target_Have.
		if (m_state != state && state != SectorState.None)
		{
			m_state = state;
			m_color = color;

			UpdateSlave();
		}
	}

	public void UpdatePos(HashSet<BaseCharInfo> outside_list)
	{
		// outside_list is scratch space owned by the caller: it is emptied first, and on return it
		// holds exactly the non-null members whose position left the box.
		outside_list.Clear();

		if (Count == 0)
			return;

		foreach (BaseCharInfo charInfo in m_list)
		{
			if (charInfo == null)
				continue;
			if (intersect(charInfo.transform.position) == false)
				outside_list.Add(charInfo);
		}
		// Removal happens in a second loop because changing m_list while the first loop enumerates
		// it would throw.
		foreach (BaseCharInfo charInfo in outside_list)
			m_list.Remove(charInfo);
	}

	bool CheckActive(Vector3 point)
	{
		// On x and z the window extends the box by a multiple of its own size on each side, while
		// y stays limited to the box. For a box 10 wide, block_25 adds 20 per side, giving 50
		// (five widths, a 5x5 footprint). block_49 gives 7x7, and other types give 3x3.
		Vector3 range = size;
		switch (m_searchingType)
		{
			case SecterSearchingType.block_25: range *= 2; break;
			case SecterSearchingType.block_49: range *= 3; break;
			case SecterSearchingType.block_All: range *= 20; break;
		}

		if (m_inf.x - range.x < point.x && point.x < m_sup.x + range.x &&
			m_inf.y < point.y && point.y < m_sup.y &&
			m_inf.z - range.z < point.z && point.z < m_sup.z + range.z)
			return true;

		return false;
	}

	void UpdateSlave()
	{
		// fsmAgent runs only in PC_Active. Actor activity, life UI and shadow tracking also run in
		// Cam_Active, and Target_Have switches all of them off.
		bool enableComponent = false;
		if (m_state == SectorState.PC_Active)
			enableComponent = true;

		bool enableAction = false;
		if (m_state == SectorState.PC_Active ||
			m_state == SectorState.Cam_Active)
			enableAction = true;

		foreach (NpcInfo npcinfo in m_list)
		{
			if (npcinfo == null || npcinfo.fsmAgent == null)
				continue;

			UpdateSlaveSingle(npcinfo, enableComponent, enableAction);
		}
	}

	void UpdateSlaveSingle(NpcInfo npcinfo, bool enableComponent, bool enableAction)
	{
		if (npcinfo == null || npcinfo.fsmAgent == null)
			return;

		npcinfo.fsmAgent.enabled = enableComponent;
		if (npcinfo.lifeUI)
			npcinfo.lifeUI.enabled = enableAction;

		ActorController actorCtrl = (ActorController)npcinfo.actorCtrler;
		actorCtrl.Activate(enableAction);
		if (actorCtrl.simpleShadow != null)
			actorCtrl.simpleShadow.shadowTracking = enableAction;

		// While a scenema runs, NPCs that are roaming or dashing have their path stopped and are
		// forced into READY.
		if (SystemManager.Instance.scenemaRunning)
		{
			CharFSMState state = (CharFSMState)npcinfo.fsmAgent.GetCurState();
			if (state.ID == ActorStateID.ROAM || state.ID == ActorStateID.DASH)
			{
				npcinfo.pathAgent.StopPath();
				state.DoTransition(ActorTransition.READY, null);
			}
		}
	}

	public void Draw()
	{
		DebugUtil.DrawBox(this, color);
	}

	/// <summary>
	/// shortest and shortestDist are running minima that the caller seeds and can carry across
	/// several sectors. A candidate replaces them when shortest is null or at a strictly smaller
	/// distance; with shortestDist 3, a target at 3 is ignored and one at 2.5 wins.
	/// </summary>
	public void GetIntersectListForMenu(BoundCheck chekBound, ref BaseCharInfo shortest, ref float shortestDist)
	{
		float distance = 0;

		foreach (BaseCharInfo charInfo in m_list)
		{
			if (charInfo.alive == false) continue;
			if (charInfo.menuReactable == false) continue;

			if (chekBound.Intersect(charInfo, out distance))
			{
				if (shortest == null || distance < shortestDist)
				{
					shortest = charInfo;
					shortestDist = distance;
				}
			}
		}
	}
	public void GetIntersectListForAttack(Char_Identity callerIdentity, BoundCheck chekBound, HashSet<BaseCombatAgent> targetList)
	{
		foreach (BaseCharInfo charInfo in m_list)
		{
			if (charInfo.alive == false) continue;
			if (charInfo.CanAttackable(callerIdentity) == false) continue;

			float dist;
			if (chekBound.Intersect(charInfo, out dist))
			{
				targetList.Add(charInfo.m_combatAgent);
			}
		}
	}

	public void GetIntersectListForAttackOne(Char_Identity callerIdentity, BoundCheck chekBound, ref BaseCharInfo shortest, ref float shortestDist)
	{
		float distance = 0;
		foreach (BaseCharInfo charInfo in m_list)
		{
			if (charInfo.alive == false) continue;
			if (charInfo.CanAttackable(callerIdentity) == false) continue;

			if (chekBound.Intersect(charInfo, out distance))
			{
				if (shortest == null || distance < shortestDist)
				{
					shortest = charInfo;
					shortestDist = distance;
				}
			}
		}
	}

	/// <summary>
	/// Unlike the other searches, distance comes from seeker.IsInsideRange, and members whose
	/// GameObject is in exceptionList are skipped.
	/// </summary>
	public void GetIntersectListForAttackRange(BaseCharInfo seeker, float range, HashSet<GameObject> exceptionList, ref BaseCharInfo shortest, ref float shortestDist)
	{
		float distance = 0;
		foreach (BaseCharInfo charInfo in m_list)
		{
			if (charInfo.alive == false) continue;
			if (charInfo.CanAttackable(seeker.charIdentity) == false) continue;
			if (exceptionList.Contains(charInfo.gameObject)) continue;

			if (seeker.IsInsideRange(charInfo.gameObject, range, out distance))
			{
				if (shortest == null || distance < shortestDist)
				{
					shortest = charInfo;
					shortestDist = distance;
				}
			}
		}
	}

	/// <summary>
	/// 뿌리에서 range만큼 대상 검색.
	/// </summary>
	public void IntersectInRange(Transform callerTransform, BaseCharInfo seeker, float range, HashSet<BaseCombatAgent> targetList)
	{
		// Distance runs from the caller's transform, not the seeker's, to the point each target's
		// collider gives for the seeker. Only targets strictly closer than range are added.
		Vector3 callerPos = callerTransform.position;

		Vector3 calcPos = Vector3.zero;
		float calcDist = 0;
		foreach (BaseCharInfo charInfo in m_list)
		{
			if (charInfo.alive == false) continue;
			if (charInfo.CanAttackable(seeker.charIdentity) == false) continue;

			calcPos = charInfo.actorCollider.GetLookPos(seeker.transform);
			calcDist = Vector3.Distance(calcPos, callerPos);

			if (calcDist < range)
			{
				targetList.Add(charInfo.m_combatAgent);
			}
		}
	}

	public void IntersectInRange(BaseCharInfo seeker, Collider callerCollider, HashSet<BaseCombatAgent> targetList)
	{
		foreach (BaseCharInfo charInfo in m_list)
		{
			if (charInfo.alive == false) continue;
			if (charInfo.CanAttackable(seeker.charIdentity) == false) continue;

			if (callerCollider.bounds.Intersects(charInfo.actorCollider.GetIntersectCollider().bounds))
			{
				targetList.Add(charInfo.m_combatAgent);
			}
		}
	}

	public void StopNpcAIAll()
	{
		BaseGameMsg msg = new BaseGameMsg(GameMsgType.MOVE);
		msg.m_target = null;

		CharFSMState state = null;

		// Dead members are skipped. Each living member is sent to READY with a target-less MOVE
		// message unless it is already IDLE. Its path is then stopped, and only after that is its
		// FSM disabled.
		foreach (BaseCharInfo charInfo in m_list)
		{
			if (charInfo.alive == false) continue;

			if (charInfo.fsmAgent != null)
			{
				state = (CharFSMState)charInfo.fsmAgent.GetCurState();
				if (state.ID != ActorStateID.IDLE)
					state.DoTransition(ActorTransition.READY, msg);
			}
			if (charInfo.pathAgent != null)
				charInfo.pathAgent.StopPath();
			if (charInfo.fsmAgent != null)
				charInfo.fsmAgent.enabled = false;
		}
	}
}
