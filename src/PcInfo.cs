/*
 * Holds player character state. Parameters come from a serialized or newly created PcParameter, a
 * user-controlled character takes its cIdx from the user info, and weapon slot 0 holds the
 * attached weapon. Speed is the base weight divided by that weight plus the weapon's, so a heavier
 * weapon slows the character. ResetPC re-initializes the reactor and stops pathing. It then
 * reconnects skill icons, resets passive skills, the FSM and the controller, and finally checks
 * the selected friend. Movement uses a capsule move whose mask contains only the NPC layer.
 */
using UnityEngine;
using System;

public class PcInfo : BaseCharInfo
{
	[SerializeField]
	PcParameter			m_paramPc;
	
	public override BaseActorParameter  parameter
	                                    { get { return m_paramPc; }	
	}

	public override int cIdx
	{
		get
		{
			if (isContolledByUser)
			{
				return SystemManager.Instance.userInfo.cIdx;
			}
			else
			{
				return base.cIdx;
			}
		}
	}

	public override void Initialize ()
	{
		base.Initialize();

		// 사용자가 조정하는 캐릭터라면
		if (isContolledByUser)
		{
			soundMgr.isOnPlayerChar = true;
		}
	}

	void FriendCheck ()
	{
		SystemManager.Instance.userInfo.charInfoSystem.friendsManager.CheckAndLoadSelectedFriend();
	}

	public override void AddParameter()
	{
		// A serialized parameter is reused if present, and either way Init runs with this
		// character as owner.
		if (m_paramPc == null)
		{
			m_paramPc = new PcParameter();
		}
			
		m_paramPc.Init(this);
	}
	
	public void AttachWeapon (Weapon newWeapon)
	{
		// Only slot 0 is replaced, and the weapon is then initialized with this character.
		m_Weapons[0] = newWeapon;
		newWeapon.InitWeapon(this);
	}

	public	float	CalcWeight ()
	{
		float weight = ((PcParameter)parameter).weight;
		
		if (m_Weapons[0] != null)
		{
			weight += m_Weapons[0].weight;
		}
		
		return weight;
	}
	
	public override void DoResurrect()
	{
		base.DoResurrect();
		
		GameObject effect = EffectManager.GenerateResurrect( m_SelfTransform.position );
	
		effect.transform.parent = m_SelfTransform;
		
		geReceiver.ApplyImmune(m_combatAgent);
	}
	
	public override float GetSpeed ()
	{
		// For example, weight 100 with a weapon of weight 25 gives 100 / 125 = 0.8, and with no
		// weapon the result is 1.
		return (((PcParameter)parameter).weight / CalcWeight());
	}
	
	public override Weapon GetWeapon(int id)
	{
		return m_Weapons[id];
	}
	
	public override bool IsPlayer()
	{
		return true;
	}

	public	void		ClearSkillBound ()
	{		
		SkillBound[] boundList = GetComponentsInChildren<SkillBound>();
		
		foreach (SkillBound each in boundList)
		{
			// DestroyImmediate removes each bound object at once rather than at the end of the
			// frame.
			GameObject.DestroyImmediate (each.gameObject);	
		}
	}
	
	public	void		ResetPC ()
	{
		reactor.Initialize(this);
		
		GetComponent<IPathAgent>().StopPath();
		
		((CombatSkillManager)reactor.activeSkilManager).IconMgrConnect(this);
		
		reactor.passiveSkilManager.Initialize();
		
		GetComponent<PcFSMAgent>().ResetState();
		GetComponent<UserController>().ResetCtrler();
		
		FriendCheck ();																		
	}
	
	public void BaseMove (Vector3 delta)
	{
		base.Move(delta, false);
	}
	
	protected override int GetLayerMaskforMoveCapsul ()
	{
		int npcLayer = UnityEngine.LayerMask.NameToLayer("NPC");
		
		// The mask has only the NPC layer bit set. If NPC were layer 9, the mask would be 1 << 9 =
		// 512.
		int layerMask = 1 << npcLayer;
		
		return layerMask;
	}
	
	public override	void	Move(Vector3 delta, bool collideChar)
	{
		MoveCapsule(delta, collideChar);
	}

	private 	void 		OnControllerColliderHit(ControllerColliderHit hit)
	{
		// Only in the editor, a hit on any layer other than Ground, NPC or EnemyBullet logs a
		// warning with the collider's name and layer.
		if (Application.isEditor)
		{
			if (	hit.gameObject.layer != LayerMask.NameToLayer("Ground")
				&&	hit.gameObject.layer != LayerMask.NameToLayer("NPC")
				&& 	hit.gameObject.layer != LayerMask.NameToLayer("EnemyBullet"))
			{
				DebugUtil.Warning(	"Invalid collision detected\thit object = "
									+ hit.collider.name + ", layer = "
									+ LayerMask.LayerToName(hit.collider.gameObject.layer));
			}	
		}	
	}
	
	public override void DecreaseHP(int dec)
	{
		// In the editor with dash test mode on, damage is ignored entirely.
		if (Application.isEditor && SystemManager.Instance.dashTestMode)
		{
			return;
		}
		
		base.DecreaseHP(dec);
	}
	
	protected override void PlayDieSound()
	{
		base.PlayDieSound();
	}
	
	int[] _shoutSoundIndMap = null;
	
	public	virtual	void	PlayLastAttackShout ()
	{
		// The table is built once per instance from Job. Entries are sound indices, with -1
		// meaning silence, and duplicates weight the draw. A swordman gets 2 or 3 each half the
		// time, and an assassin stays silent half the time.
		if (_shoutSoundIndMap == null)
		{
			switch (Job)
			{
				case PC_JOB.ASSASSIN:
					_shoutSoundIndMap = new int[] {-1, 2};
					break;
				case PC_JOB.GUNNER:
					_shoutSoundIndMap = new int[] {2, 2, 3};
					break;
				case PC_JOB.SWORDMAN:
					_shoutSoundIndMap = new int[] {2, 2, 3, 3};
					break;
				default:
					_shoutSoundIndMap = new int[] {-1};
					break;
			}
		}
		
		int i = UnityEngine.Random.Range(0, _shoutSoundIndMap.Length);
		
		int soundIdx = _shoutSoundIndMap[i];
		
		// A shout plays only when the index is not -1 and the sound manager has that sound.
		if (soundIdx != -1 && soundMgr.HaveSound(soundIdx))
		{
			soundMgr.PlaySound(soundIdx, true, 0.5f, 0.1f);
		}
	}
	
	public override 	void	 Look (Vector3 lookPos)
	{
		base.Look (lookPos);
	}
}
