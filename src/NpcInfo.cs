/*
 * Represents a non-player character whose parameters, weapon and menu come from components on its
 * own object. On death, DoDie adds the NPC's xp to the mission total and rolls item, coin and star
 * drops according to the three drop flags. It then notifies observers and removes the NPC from the
 * manager, and it acts only once. RequestMenu opens the NPC's menu when both the tutorial and the
 * player level permit.
 */
using UnityEngine;

[System.Serializable]
public class NpcInfo : BaseCharInfo
{
	[SerializeField]
	private NPC_TYPE m_npcType;

	[SerializeField]
	private NpcParameter m_paramNpc;

	[SerializeField]
	private int m_paramIndex = 1;

	protected NpcLifeGage m_lifeUI;

	private DropItemTrigger m_dropItem;

	/// <summary>
	/// ProcessDropStar casts the mission rule to Arena_Rule, so enabling this while the rule is not
	/// an Arena_Rule throws InvalidCastException.
	/// </summary>
	public bool m_starDropMode; // 사망시 스타 드롭을 할 것인가? : 기본값 false
	public bool m_itemDropMode = true;	// 사망시 일반 아이템 드롭을 할 것인가? : 기본값 true
	public bool m_coinDropMode = true;	// 사망시 Rupy 드롭을 할 것인가? : 기본값 true

	private Weapon m_weapon;

	private Manuable m_menuable;

	public virtual NpcParameter paramNpc
	{
		get
		{
			return m_paramNpc;
		}
	}

	public override BaseActorParameter parameter
	{
		get
		{
			return m_paramNpc;
		}
	}

	public NpcLifeGage lifeUI
	{
		get { return m_lifeUI; }
		set { m_lifeUI = value; }
	}

	public DropItemTrigger dropItem
	{
		get { return m_dropItem; }
	}

	public override BaseReactor reactor
	{
		get
		{
			if (m_reactor == null)
			{
				m_reactor = new NpcReactor();
			}

			return m_reactor;
		}
	}

	public NPC_TYPE npcType
	{
		get
		{
			return m_npcType;
		}
	}

	public override int totalSkillCount
	{
		get
		{
			return reactor.activeSkilManager.totalSkillCount;
		}
	}

	public override int meleeSkillCount
	{
		get
		{
			return reactor.activeSkilManager.meleeSkillCount;
		}
	}

	public override int rangedSkillCount
	{
		get
		{
			return reactor.activeSkilManager.rangedSkillCount;
		}
	}

	public int paramIndex
	{
		get { return m_paramIndex; }
		set { m_paramIndex = value; }
	}

	public override Manuable menuable
	{
		get
		{
			if (m_menuable == null)
			{
				// A missing Manuable leaves the cache null, so GetComponent runs again on every
				// access.
				m_menuable = GetComponent<Manuable>();
			}

			return m_menuable;
		}
	}

	public override bool menuReactable
	{
		get
		{
			if (menuable == null)
			{
				return false;
			}

			return true;
		}
	}

	public override void Initialize()
	{
		base.Initialize();

		NpcManager man = SystemManager.Instance.characterSceneMain.npcMgr;
		Manuable who = menuable;
		if (who != null)
		{
			man.AddMenuNPCNameCard(this, who, string.Empty);
		}
	}

	/// <summary>
	/// 파라메터가 매칭되지 않을수도 있으니 외부에서 적절하게 세팅할것!
	/// </summary>
	public override void AddParameter()
	{
		// Replaces any previous parameter object, including one set in the Inspector;
		// PreAddParameter edits it before Init, so Init sees the adjusted values.
		m_paramNpc = new NpcParameter();

		PreAddParameter pre = GetComponent<PreAddParameter>();
		if (pre)
		{
			pre.Apply(m_paramNpc);
		}

		parameter.Init(this);
	}

	public override void DoDie()
	{
		// m_DoDieCall is set only after the drops and the removal, so repeated calls do nothing.
		if (m_DoDieCall)
		{
			return;
		}

		base.DoDie();
		MissionSceneMain world = SystemManager.Instance.missionSceneMain;
		world.m_RuleMgr.totalXpByEnemyKilled += paramNpc.xp;

		if (m_itemDropMode)
			m_dropItem = ProcessDrop();
		if (m_coinDropMode)
			for (int i = 0; i < paramNpc.coinCount; i++)
				ProcessDropCoin();

		if (m_starDropMode)
			ProcessDropStar();

		CombatNotifyInfo info = new CombatNotifyInfo();
		info.notifyType = CombatNotifyType.OnDead;
		info.caller = m_combatAgent;
		notifyObservers(info);

		world.npcMgr.Remove(this);
		m_DoDieCall = true;
	}

	public override Weapon GetWeapon(int id)
	{
		// id is ignored; the single Weapon found by ScanComponents is returned.
		return m_weapon;
	}

	protected override void ScanComponents()
	{
		base.ScanComponents();
		m_weapon = GetComponent<Weapon>();
	}

	public bool isFriendly()
	{
		switch (m_npcType)
		{
			// These five NPC types count as friendly; every other type returns false.
			case NPC_TYPE.Crocy:
			case NPC_TYPE.Rino:
			case NPC_TYPE.Spirittree:
			case NPC_TYPE.SufferingTree:
			case NPC_TYPE.DummyBear:
				return true;
			default:
				return false;
		}
	}

	/// <summary>
	/// 파라메터 갈아끼우기
	/// </summary>
	public void SetParamID_All_MissionLevel(int paramID)
	{
		// Only the index changes; the current m_paramNpc is not rebuilt here.
		m_paramIndex = paramID;
	}

	public override void RunSkill(int i)
	{
		((NpcCombatAgent)m_combatAgent).RunSkill(i);
	}

	private DropItemTrigger ProcessDrop()
	{
		if (paramNpc.Poket_index < 0)
			return null;
		if (paramNpc.PoketDropRate == 0)
			return null;
		// Random.Range with ints returns 0 through 99, and a roll of 0 always fails. With
		// PoketDropRate 30, the rolls 1 to 30 succeed, which is 30 of 100.
		int chance = Random.Range(0, 100);
		if (chance == 0)
			return null;
		if (chance > paramNpc.PoketDropRate)
			return null;

		NpcManager man = SystemManager.Instance.characterSceneMain.npcMgr;
		return man.ProcessDrop(paramNpc.Poket_index, transform.position);
	}

	private DropCoinTrigger ProcessDropCoin()
	{
		int slotID = 0; // 동전이 잘 드롭 될 수 있도록 작업. temp 단가 별로 드롭 확률이 너무 낮아 작업함.
		int chance = Random.Range(0, 100);
		// Slot 0 is chosen when the roll is at or below coinDroprate/10000, slot 1 when it is up
		// to coinDroprate/100, and slot 2 otherwise. With coinDroprate 50000 the thresholds are 5
		// and 500, so a roll of 40 gives slot 1.
		if (chance > (paramNpc.coinDroprate / 10000))
		{
			slotID = 1;
			if (chance > (paramNpc.coinDroprate / 100))
				slotID = 2;
		}

		NpcManager Man = SystemManager.Instance.characterSceneMain.npcMgr;
		DropCoinTrigger drop = Man.ProcessDropCoin(slotID, transform.position);

		float dist = drop.collider.bounds.size.magnitude;
		int layermask = SystemManager.Instance.navAgentMgr.GetLayerMask(Job);
		// The collider's diagonal and the layer mask for this character's Job feed
		// GetRandomIntersectForMove, whose result is where the coin is thrown.
		Vector3 spot = SystemUtil.GetRandomIntersectForMove(transform.position, dist, 0.2f, 4.0f, Physics_CastType.RayCast, layermask);
		drop.DoThrow(spot);

		return drop;
	}

	private DropStarTrigger ProcessDropStar()
	{
		Arena_Rule rule = (Arena_Rule)SystemManager.Instance.missionSceneMain.m_RuleMgr.rule;
		int slotID = rule.PreGetComboIndex();
		NpcManager Man = SystemManager.Instance.characterSceneMain.npcMgr;
		DropStarTrigger drop = Man.ProcessDropStar(slotID, transform.position);

		float dist = drop.collider.bounds.size.magnitude;
		int layermask = SystemManager.Instance.navAgentMgr.GetLayerMask(Job);
		Vector3 spot = SystemUtil.GetRandomIntersectForMove(transform.position, dist, 0.5f, 5.0f, Physics_CastType.RayCast, layermask);
		drop.DoThrow(spot);

		return drop;
	}

	public override void RequestMenu()
	{
		MENU_TYPE availableMenu = SystemManager.Instance.tutorialManager.availableNpcMenu;
		bool yes = availableMenu == MENU_TYPE.Nothing || availableMenu == menuable.menuType;
		bool isEnoughPlayerLevel = menuable.EnoughLevelToAccess;

		if (yes && isEnoughPlayerLevel)
		{
			DynamicUISystem system = UIPanelManager.instance.GetComponent<DynamicUISystem>();
			// The UI index is one below the menu type's integer value.
			system.DoLoadUI((int)menuable.menuType - 1, this, false, 0, 0 );
		}

		// The warning is logged whenever the level is too low, whether or not the tutorial allows
		// the menu.
		if ( ! isEnoughPlayerLevel )
		{
			DebugUtil.Warning( "Menu locked!", false );
		}
	}
}
