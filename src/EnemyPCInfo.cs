using UnityEngine;

public class EnemyPCInfo : NpcInfo
{
	[SerializeField]
	private PcParameter m_paramPc;

	private float m_addArenaTime;					/* 아레나에서 죽을때 추가 시간 */
	private string m_picURL;					/* 프로필 이미지 */
	private int m_uIdx;						/* 유저 인덱스 */
	private int m_resurectionRemain;				/* 남은 부활 회수 */

	public override BaseActorParameter parameter
	{
		get
		{
			return m_paramPc;
		}
	}

	public override BaseReactor reactor
	{
		get
		{
			if (m_reactor == null)
			{
				m_reactor = new EnemyPcReactor();
			}

			return m_reactor;
		}
	}

	// 추가 될 시간 
	public float addArenaTime
	{
		get { return m_addArenaTime; }
		set { m_addArenaTime = value; }
	}

	// 상대 프로필 url
	public string pictureURL
	{
		get { return m_picURL; }
		set { m_picURL = value; }
	}

	// 유저 인덱스
	public int uIdx
	{
		get { return m_uIdx; }
		set { m_uIdx = value; }
	}

	// 몬으로 몇번 부활 할수 있는지
	public int resurectionRemain
	{
		get { return m_resurectionRemain; }
		set { m_resurectionRemain = value; }
	}

	/// <summary>
	/// 파라메터가 매칭되지 않을수도 있으니 외부에서 적절하게 세팅할것!
	/// </summary>
	public override void AddParameter()
	{
		if (m_paramPc == null)
		{
			m_paramPc = new PcParameter();
		}

		m_paramPc.Init(this);
	}

	/// <summary>
	/// The base arm is swapped in after base initialization, so the actor needs an
	/// ActorCostumeChanger component.
	/// </summary>
	public override void Initialize()
	{
		base.Initialize();

		ActorCostumeChanger changer = GetComponent<ActorCostumeChanger>();
		changer.ChagneBaseArm();
	}

	public void AttachWeapon(Weapon newWeapon)
	{
		// Replaces only slot zero and binds the weapon to this actor; other slots are left as they
		// are.
		m_Weapons[0] = newWeapon;
		newWeapon.InitWeapon(this);
	}

	/// <summary>
	/// The id must be a valid index into m_Weapons or the lookup throws.
	/// </summary>
	public override Weapon GetWeapon(int id)
	{
		return m_Weapons[id];
	}
}
