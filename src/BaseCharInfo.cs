using UnityEngine; 
using System.Collections.Generic; 

/// <summary>
/// 캐릭터의 기본 정보를 관리한다. PC,NPC,Monster 기본!
/// BaseCharInfo 에서 Component 작업 하지 말고 child 오브젝트나 자신의 껍데기를 이용하자!
/// 스크립트 부하는 최대한 줄이자!
/// </summary>
[System.Serializable] 
public class BaseCharInfo : RunTimeLoadable
{
	/// <summary>
	/// ex) "Swordman 레벨 20".
	/// 몬스터는 m_NPCData.tool_name 이 이름을 대신한다.
	/// 원격 캐릭터 또한 원격으로부터 받은 유저 이름이 이를 대신한다.
	/// </summary>
	private string	m_charName;
	public string charName
	{
		get
		{ 
			// Only null falls back to the object name. An empty string is returned as it is.
			if(m_charName == null)
				return name;
			else
				return m_charName;
		}
		set
		{
			m_charName = value;
		}
	}
	
	
	/// <summary>
	/// The char identity. 적과 아군 체크를 위해서 필요하다.
	/// </summary>
	[SerializeField()]
	private	Char_Identity m_charIdentity;
	public Char_Identity charIdentity
	{
		get
		{
			return m_charIdentity;
		}
	}

	/// <summary>
	/// The job. defined in PC_JOB. 직업.
	/// </summary>
	[SerializeField()]
	private PC_JOB m_job;
	/// <summary>
	/// 직업 프로퍼티.
	/// </summary>
	public PC_JOB Job{
		get{
			return m_job;
		}
	}

	/// <summary>
	/// 캐릭터 레벨. 에디터에서는 인스펙터 값을 그대로 사용한다.
	/// </summary>
	[SerializeField()]
	private int m_Level = 1;

	/// <summary>
	/// The level value for encryption. 캐릭터 레벨.
	/// </summary>
	private DESInteger  m_levelEnc;
	private bool        m_levelEncInit = false;			//init 체크용.
	
	/// <summary>
	/// 레벨, 누가 강제로 값을 바꾸지 못하게 암호화 한다.
	/// </summary>
	public int Level{							
		// In the editor the plain inspector value is used. Elsewhere the first read wraps m_Level
		// into a DESInteger, so an inspector level of 20 reads back as 20, and later writes go
		// only to the wrapper.
		get
		{
			if(Application.isEditor == true)			//인스펙터 제어를 원하면 이렇게 하자!
			{
				return m_Level;
			}
			else
			{
				if(m_levelEncInit == false){
					m_levelEnc = new DESInteger(m_Level);
					m_levelEncInit = true;
				}
				// This relies on DESInteger converting implicitly to int.
				return m_levelEnc;
			}
		}
		set
		{
			if(Application.isEditor == true){			//인스펙터 제어를 원하면 이렇게 하자!
				m_Level = value;
			}
			else
			{
				// If a write comes before any read, the wrapper starts empty and m_Level is never
				// copied into it. The value written here is the only one it holds.
				if(m_levelEncInit == false){
					m_levelEnc = new DESInteger();
					m_levelEncInit = true;
				}
				m_levelEnc.value = value;
			}
		}
	}

	/// <summary>
	/// 스테이터스. PC, 몬스터, NPC 각각에 필요하다.
	/// </summary>
	public virtual BaseActorParameter parameter
	{
		// This returns null here, but Initialize, alive and every HP or MP method dereference it,
		// so each derived class that reaches them must override it.
		get
		{
			return null;
		}
	}

	/// <summary>
	/// 캐릭터 자신의 transform에 붙어 있는 캐릭터 컨트롤러이다.
	/// 모델을 움직이는때 사용한다.
	/// </summary>
	[SerializeField()]
	private BaseActorController m_actorCtrler;
	public BaseActorController actorCtrler
	{
		get
		{
			return m_actorCtrler;
		}
	}

	/// <summary>
	/// The self transform. 데미지 수치 나올 위치 등 필요.
	/// </summary>
	public Transform m_SelfTransform;

	/// <summary>
	/// The Attack interface.
	/// PC, 몬스터, NPC 모두 공격을 사용하므로 인터페이스로 제작하였다.
	/// BaseCharInfo에 공격동작이 구현되어 있으니 인터페이스 파생 후 필요한 함수만 호출하자.
	/// </summary>
	public	BaseCombatAgent				m_combatAgent;

	/// <summary>
	/// The fsm agent.
	/// </summary>
	[SerializeField()]
	private ActorFSMAgent m_fsmAgent;
	/// <summary>
	/// fsm 에이전트 프로퍼티.
	/// </summary>
	public ActorFSMAgent fsmAgent
	{
		get{
			return m_fsmAgent;
		}
	}
	
	/// <summary>
	/// The path agent.
	/// </summary>
	[SerializeField()]
	private IPathAgent m_pathAgent;

	/// <summary>
	/// 경로 에이전트 프로퍼티.
	/// Caring!!!
	/// 몬스터와 캐릭터도 같은 에이전트 사용중이면, 둘중 하나 사용불가 현상이 나옴! 주의!
	/// </summary>
	public IPathAgent pathAgent
	{
		get{
			return m_pathAgent;
		}
	}

	/// <summary>
	/// The sound mgr. 캐릭터 사운드 매니저.
	/// </summary>
	[SerializeField()]
	private CharSoundManager m_Sound;
	public CharSoundManager soundMgr
	{
		get{
			return m_Sound;
		}
	}

	/// <summary>
	/// The Reactor For Attack or Hit.
	/// 캐릭터들의 Reaction(공격상대나 맞은 상대)에 대한 행동들을 모아 놓은것.
	/// ex) 범위공격, 이동하며 4회 공격, 적의 공격에 피격처리, 적의 구현 이펙트 처리.
	/// </summary>
	protected BaseReactor m_reactor;
	/// <summary>
	/// Gets the reactor. Created on first access.
	/// </summary>
	/// <value>The reactor.</value>
	public virtual BaseReactor reactor
	{
		get{
			
			// The reactor is created on first use, so Initialize and Update never see it null.
			if(m_reactor == null)
			{
					m_reactor = new BaseReactor();
	
			}
			
			return m_reactor;
		}
	}


	/// <summary>
	/// The char controller.
	/// 캡슐충돌 갖는 캐릭터 컨트롤러 아이템 등 충돌용.
	/// </summary>
	protected ActorCollider m_actorCollider;
	/// <summary>
	/// Gets the char controller.
	/// </summary>
	/// <value>The char controller.</value>
	public ActorCollider actorCollider
	{
		get
		{
			return m_actorCollider;
		}
	}

	/// <summary>
	/// The ge receiver. GameEffect 받아들임.
	/// </summary>
	protected GameEffectReceiver m_geReceiver;
	
	/// <summary>
	/// Gets the ge receiver.
	/// </summary>
	/// <value>The ge receiver.</value>
	public GameEffectReceiver geReceiver
	{
		get
		{
			return m_geReceiver;
		}
	}

	/// <summary>
	/// The pre skill data.
	/// </summary>
	[SerializeField()]
	private SkillData[] m_preSkillData;
	/// <summary>
	/// Gets the pre skill data.
	/// </summary>
	/// <value>The pre skill data.</value>
	public SkillData[] preSkillData
	{
		get
		{
			return m_preSkillData;
		}
	}

	/// <summary>
	/// 도감용. 기본 팔에 무기 붙인
	/// 파츠교체시. 무기는 지금꺼 유지 파츠만 교체하고 이쪽으로.
	/// 몬스터인경우는 뼈에 무기 붙임 이방식 미지원.
	/// </summary>
	[SerializeField()]
	private string m_baseArmPath;
	/// <summary>
	/// Gets the base arm path.
	/// </summary>
	/// <value>The base arm path.</value>
	public string baseArmPath
	{
		get
		{
			return m_baseArmPath;
		}
	}

	/// <summary>
	/// The base body texture path. 도감 스킨 기사용.
	/// </summary>
	[SerializeField()]
	private string m_baseBodyTexturePath;

	/// <summary>
	/// Gets the base body texture path.
	/// </summary>
	/// <value>The base body texture path.</value>
	public string baseBodyTexturePath
	{
		get
		{
			return m_baseBodyTexturePath;
		}
	}

	/// <summary>
	/// SpecialSkinResource. SkillWeaponShow 프리팹 등으로 표현되는 부분만 사용됨.
	/// </summary>
	[SerializeField()]
	private string m_baseBodyTextureSPath;
	/// <summary>
	/// Gets the base body texture spath.
	/// </summary>
	/// <value>The base body texture spath.</value>
	public string baseBodyTextureSPath
	{
		get
		{
			return m_baseBodyTextureSPath;
		}
	}

	
	/// <summary>
	/// The arr string_ I.. 공유하고 싶은 _Str 넣어두는 곳. 공유할 만큼 많진 않으니.. 여기.
	/// 넣는 순서는 _Str에 의해서 결정됨. 코드에서 참조하려면 _Str 맨앞에 넣는 형식으로 쓰라는 의미임.
	/// </summary>
	[SerializeField()]
	private int[] m_arrString_ID;
	
	/// <summary>
	/// Gets the arr string_ I.
	/// </summary>
	/// <value>The arr string_ I.</value>
	public int[] arrString_ID
	{
		get
		{
			return m_arrString_ID;
		}
	}
	
	/// <summary>
	/// The force talkbone path use. 대화시 어떤 오브젝트를 보게 할지 결정됨.
	/// hitbone 명시할때 default 사용여부, 
	/// false면 몬스터=talkbone(없으면 hitbone), 다른 놈들 = hitbone.
	/// talkbone없으면 hitbone으로 재설정됨.(몬스터가 아닐땐 설정값 기준.. default는 그냥 forcetalkbone에 체크 해)
	/// </summary>
	[SerializeField()]
	private bool m_forceTalkbonePathUse = false;
	
	/// <summary>
	/// Gets the force talkbone path use.
	/// </summary>
	/// <value>The force talkbone path use.</value>
	public bool forceTalkbonePathUse
	{
		get
		{
			return m_forceTalkbonePathUse;
		}
	}

	/// <summary>
	/// The talkbone path.
	/// 대화시도할때 focus맞출 모델의 Bone 경로.
	/// 흔들기 쓸때도 사용. 미지정시 에러남.
	/// </summary>
	[SerializeField()]
	private string m_talkbonePath = string.Empty;
	
	/// <summary>
	/// Gets the talkbone path.
	/// </summary>
	/// <value>The talkbone path.</value>
	public string talkbonePath
	{
		get
		{
			return m_talkbonePath;
		}
	}

	/// <summary>
	/// The index of the character. GameMessage 받을때 같은 오브젝트인지 확인하는데 사용.
	/// 저장된 Character 리스트의 idx.
	/// </summary>
	[SerializeField()]
	private int m_cIdx = -1;	
	/// <summary>
	/// The default is -1 until an index is assigned.
	/// </summary>
	public virtual int cIdx
	{
		get
		{
			
			return m_cIdx;
		}

		set
		{
			m_cIdx = value;
		}
	}

#region Weapons : related to weapon
	/// <summary>
	/// The weapons. PC or Monster.
	/// </summary>
	[SerializeField()]
	protected Weapon[] m_Weapons = new Weapon[2];
			
	/// <summary>
	/// Gets the weapon by weapon id. 0=Primary,1=Secondary
	/// </summary>
	/// <returns>The weapon Instance.</returns>
	/// <param name="id">Identifier.</param>
	public virtual Weapon GetWeapon(int id = 0)
	{	
		// The base has no weapons and returns null. Look and GetDamagePoint dereference
		// GetWeapon(0), so characters that reach them override this.
		DebugUtil.Log("BaseCharInfo:GetWeapon no weapon");
		return null;
	}
#endregion

#region PlayerMenu : related to prop menuable, prop menuReactable.
	/// <summary>
	/// The menuable. 캐릭터메뉴 띄우기 가능(안됨이면 null, byUser ok), 현재는 PC와 대화 NPC에만 있으니 필요하지 않으면 인터페이스에 getter만 하면 된다.
	/// </summary>
	/// <value>The menuable.</value>
	public virtual Manuable			menuable
	{
		get; set;
	}

	/// <summary>
	/// The menu reactable. 메뉴 받아들일 수 있는 상태 체크 조건 있어야 되서 등록.
	/// </summary>
	/// <value><c>true</c> if menu reactable; otherwise, <c>false</c>.</value>
	public virtual bool menuReactable
	{
		get
		{
			return false;
		}
	}
	
	/// <summary>
	/// Determines whether this instance is contolled by user.
	/// 캐릭터 메뉴용. 
	/// </summary>
	/// <returns><c>true</c> if this instance is contolled by user; otherwise, <c>false</c>.</returns>
	public bool isContolledByUser
	{
		get
		{
			// This dereferences actorCtrler, so it must be assigned.
			return actorCtrler.actualController == ActorControlledBy.User;
		}
	}
#endregion

	
	/// <summary>
	/// Determines whether this instance is alive.
	/// </summary>
	/// <returns><c>true</c> if this instance is alive; otherwise, <c>false</c>.</returns>
	public bool alive
	{
		get
		{
			if(parameter.curHP > 0)return true;
			else return false;
		}
	}
	
	/// <summary>
	/// Initialize this instance.
	/// </summary>
	public virtual void Initialize()
	{
		// The type is set before the load guard, so it is applied even on a repeated call.
		m_GoType = GameObjType.Char;				//캐릭터 타입으로
		
		if(m_bLoad == true){
			DebugUtil.Error("already init");
			return;
		}

		// The collider and effect receiver are created before the reactor and components are
		// initialised. Later steps such as GetDamagePoint and range checks read actorCollider.
		CreateActorCollider();
		CreateGameEffectReceiver();
		
		reactor.Initialize(this);
		AddParameter();
		ScanComponents();
		ScanChildComponents();
		
		m_bLoad = true;
	}
	
	public virtual void AddParameter()
	{
		DebugUtil.Log("BaseCharInfo:AddParameter is called!");
		parameter.Init(this);
	}
	
	public void ResetParameter(){
		parameter.ResetParam();
	}
	
	/// <summary>
	/// most of components are scanned here.
	/// </summary>
	protected virtual void ScanComponents()
	{
		// fsmAgent must be initialised before actorCtrler, which receives it.
		fsmAgent.Init(this);
		actorCtrler.Init(fsmAgent);
		
		m_combatAgent.m_CharInfo = this;
		m_combatAgent.Initialize();
		
		//AniEvent 읽기용. 일단 파생 캐릭들은 이걸로 다 처리하게 되니 여기서 처리하자.
		AniEventObserver		aniEventObserver = GetComponent<AniEventObserver>();
		//해당 캐릭스크립트에서는 AnimationEventConnector로 옵저버를 연결한다.
		AnimationEventConnector aniEventConnector =	GetComponentInChildren<AnimationEventConnector>();
		// A character without an AnimationEventConnector child simply gets no animation event
		// observer.
		if(aniEventConnector)
		{
			aniEventConnector.addObserver(aniEventObserver);
		}
		
		CombatObserver combatObserver = GetComponent<CombatObserver>();
		addObserver(combatObserver);
	}
	
	protected virtual void CreateActorCollider(){
		
		m_actorCollider = new ActorCollider();
		m_actorCollider.Init(this);
	}
	
	protected virtual void CreateGameEffectReceiver(){
	
		m_geReceiver = new GameEffectReceiver();
	
	}

	/// <summary>
	/// scan child components here.
	/// </summary>
	protected virtual void ScanChildComponents()
	{
		AnimationEventConnector aniEventConnector =	GetComponentInChildren<AnimationEventConnector>();
		if(aniEventConnector)
		{
			aniEventConnector.charInfo = this;
		}
	}

	/// <summary>
	/// Finds the bone. 파생 클래스에서 구현한다.
	/// </summary>
	protected virtual void FindBone()
	{
	}
	

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{


		UpdateReactor();
	}
	
	protected virtual void UpdateReactor()
	{
		reactor.UpdateReact();
		
	}

	/// <summary>
	/// Raises the damage event.
	/// </summary>
	/// <param name="attacker">Attacker.</param>
	/// <param name="nDamage">Damage.</param>
	public void OnDamage(BaseCombatAgent attacker, int nDamage)
	{
		// OnDie runs for any hit that leaves curHP at 0, even when DecreaseHP has already gone
		// through DoDie on the same hit.
		DecreaseHP(nDamage);
		
		
		
		//죽는 동작은 frame 체크 하지 않으니 들어오자 마자 실행되는거 주의!!
		if(!alive)
		{
			m_combatAgent.OnDie();
		}
	}

	/// <summary>
	/// Increases the hp.
	/// </summary>
	/// <param name="inc">Inc.</param>
	public void IncreaseHP(int inc)
	{	
		parameter.curHP += inc;

		// Only the upper bound is clamped here.
		if(parameter.curHP > parameter.maxHP)
			parameter.curHP = parameter.maxHP;
	}

	/// <summary>
	/// Decreases the hp.
	/// </summary>
	/// <param name="dec">Dec.</param>
	public virtual void DecreaseHP(int dec)
	{
		parameter.curHP -= dec;
		
		// A result at or below zero clamps curHP to 0 and calls DoDie.
		if(parameter.curHP <= 0)
		{
			parameter.curHP = 0;
			
			DoDie();
		}
	}

	public void IncreaseMP(int inc)
	{	
		parameter.curMP += inc;

		if(parameter.curMP > parameter.maxMP)
			parameter.curMP = parameter.maxMP;
	}
	
	/// <summary>
	/// Decreases the mp.
	/// 성공 여부 리턴.
	/// </summary>
	/// <returns><c>true</c> if this instance decrease mp the specified value; otherwise, <c>false</c>.</returns>
	/// <param name="dec">Dec.</param>
	public bool DecreaseMP(int dec)
	{
		// If MP is short, this fails and MP is left unchanged. A dec of 0 always succeeds.
		if(parameter.curMP < dec){
			return false;
		}

		parameter.curMP -= dec;

		if(parameter.curMP < 0)
			parameter.curMP = 0;

		return true;
	}
	
	/// <summary>
	/// Increases the hp_ by item.
	/// hp 아이템 효과를 만듦.
	/// </summary>
	/// <returns><c>true</c> if this instance is valid; otherwise, <c>false</c>.</returns>
	/// <param name="hpInc">Hp inc.</param>
	public virtual bool IncreaseHP_ByItem(uint hpInc)
	{
		// Dead characters get no recovery and no effect, and false is returned.
		if(!alive){
			return false;
		}
		
		IncreaseHP((int)hpInc);
		string path = "EffectPrefab/" + EffectManager.m_hpIncreaseEffectPath;
		ComplexEffect.Generate(transform.position, transform.rotation, path, false);
	
		return true;
	}
	
	/// <summary>
	/// Increases the mp_ by item.
	/// mp 아이템 효과를 만듦.
	/// </summary>
	/// <returns><c>true</c> if this instance is valid; otherwise, <c>false</c>.</returns>
	/// <param name="mpInc">Mp inc.</param>
	public virtual bool IncreaseMP_ByItem(uint mpInc)
	{
		if(!alive){
			return false;
		}
		
		IncreaseMP((int)mpInc);
		string path = "EffectPrefab/" + EffectManager.m_mpIncreaseEffectPath;
		ComplexEffect.Generate(transform.position, transform.rotation, path, false);
		return true;
	}
	
	/// <summary>
	/// Increases the M p_ by item.
	/// hp mp 동시 회복
	/// </summary>
	/// <returns><c>true</c> if this instance is valid; otherwise, <c>false</c>.</returns>
	/// <param name="hpInc">Hp inc.</param>
	/// <param name="mpInc">Mp inc.</param>
	public virtual bool IncreaseHMP_ByItem(uint hpInc, uint mpInc)
	{
		if(!alive){
			return false;
		}
		
		IncreaseHP((int)hpInc);
		IncreaseMP((int)mpInc);
		
		string path = "EffectPrefab/" + EffectManager.m_hmpIncreaseEffectPath;
		ComplexEffect.Generate(transform.position, transform.rotation, path, false);
		return true;
	}

	/// <summary>
	/// 죽음 처리가 이미 호출되었는지 여부.
	/// </summary>
	[SerializeField()]
	protected bool m_DoDieCall;

	/// <summary>
	/// Dies the self.
	/// 죽는 모션/모델 작업만 하도록 정리함.
	/// </summary>
	public virtual void DoDie()
	{
		//한번만 체크 하게 처리
		if(m_DoDieCall)return;

		parameter.curHP = 0.0f;
		
		m_combatAgent.RotateToTarget(); 
		m_combatAgent.OnDie();
		
		PlayDieSound();
		((ActorController)actorCtrler).PlayDieAniImmediate();

		//Stun 이 달린 몹이라면.. 삭제해줘야 한다.
		Stun stun = GetComponent<Stun>();
		if(stun)
		{
			stun.ReleaseEffect();
		}

		// The flag is set only after the die effects, and DoResurrect clears it. Every later DoDie
		// call before revival returns at once.
		m_DoDieCall = true;
	}

	/// <summary>
	/// 명시적으로 해당 캐릭터가 스스로 죽도록 한다.
	/// 특정 상황에 제거하지 말고 이걸 호출하도록 해야 한다.
	/// </summary>
	public void DoSuicide()
	{
		// DoDie first sets HP to 0. Then the FSM queue is cleared so the dead message is handled
		// ahead of any pending state message, and observers hear OnDead last.
		DoDie();
		BaseGameMsg msg = new BaseGameMsg(GameMsgType.B_MSG_COMBAT_DEAD);
		if(fsmAgent != null)
		{
			fsmAgent.GetCurState().Clear();
			fsmAgent.GetCurState().Push(msg);
			fsmAgent.GetCurState().HandleMsg();
		}
		
		CombatNotifyInfo options = new CombatNotifyInfo();
		options.notifyType = CombatNotifyType.OnDead;
		this.notifyObservers(options);
	}
	
	protected virtual void PlayDieSound()
	{
		m_Sound.PlaySound(EnumCharSoundType.Die);
	}
	
	/// <summary>
	/// Dos the resurrect.
	/// 부활.
	/// </summary>
	public virtual void DoResurrect()
	{
		// Order matters here. HP and MP are restored first, then the collider comes back, the FSM
		// resets, and the die guard is cleared. Only after that is idle forced, so a later DoDie
		// is not skipped.
		parameter.curHP = parameter.maxHP;
		parameter.curMP = parameter.maxMP;
		
		//인위적으로 부활처리를 해줄경우 collider가 활성화 되지 않으므로 수동으로 활성화 해준다.		
		if(collider)
			collider.enabled = true;
		
		//부활 msg reset.
		BaseGameMsg msg = new BaseGameMsg(GameMsgType.B_MSG_RESET_FSM); 
		fsmAgent.GetCurState().Push(msg);
		fsmAgent.GetCurState().HandleMsg();
		
		m_DoDieCall = false;
				
		AnimationStateController aniState = actorCtrler.aniStateController;
		aniState.RunAni(CHAR_ANI_INDEX.ANI_IDLE);
		aniState.lastChain = false;
		aniState.passPlaingCheck = true;
		//Idle로 들어가면 animation- Notify로 aniReady가 활성화 된다, 그전에 bstop 활성화 되므로 여기서 빠져나가지 못하고 행동하지 않는다. 그래서 여기서 열어주다.
		aniState.aniReady = true;
		
	}

	/// <summary>
	/// Gets the speed.
	/// 이동 속도, 공격 속도 배율.
	/// </summary>
	/// <returns>The speed.</returns>
	public virtual float GetSpeed()
	{
		return 1.0f;
	}

	/// <summary>
	/// Determines whether this instance is player.
	/// </summary>
	/// <returns><c>true</c> if this instance is player; otherwise, <c>false</c>.</returns>
	public virtual bool IsPlayer()
	{
		return false;
	}
	
	/// <summary>
	/// Gets the attack point.
	/// 이팩트가 최초 표현되는 위치.
	/// </summary>
	/// <returns>The attack point.</returns>
	public virtual Vector3 GetDamagePoint(BaseCharInfo target)
	{
		Vector3 sPos = Vector3.zero;
		Vector3 tPos = Vector3.zero;
		
		if(target){
			// Each side takes the look position on its own collider, facing the other transform.
			// With no target, both ends are the same point.
			sPos = this.actorCollider.GetLookPos(target.transform);
			tPos = target.actorCollider.GetLookPos(m_SelfTransform);
		}else{
			sPos = this.actorCollider.GetLookPos(null);
			tPos = sPos;
		}


		// Both ends are raised one unit before the ray is built between them.
		sPos.y+= 1;
		tPos.y+= 1;
		
		Vector3 ret = Vector3.zero;
		
		Weapon weapon = GetWeapon(0);
		if(weapon.rangetype == WeaponType.Melee || weapon.rangetype == WeaponType.Magic){
			Ray ray = new Ray(sPos,tPos-sPos);
			float dist = 0;
			
			if(target && target.transform.collider.bounds.IntersectRay(ray,out dist)){
				//죽는 몹의 경우 test가 들어옴.
				if(dist < 0 || dist > 100){
					ret = sPos + (tPos-sPos)/2;
				}else{
					ret = ray.GetPoint(dist);
				}
			}else{

				ret = ray.GetPoint(0);
			}
		
			ret  = tPos;
		}else{
			// Attacks that are neither melee nor magic take their point from the weapon itself.
			ret = weapon.GetTargetpoint();
		}

		return ret;
	}
	
	/// <summary>
	/// 대상이 attacker의 공격 대상이 되어도 괜찮은지?
	/// </summary>
	/// <returns><c>true</c> if this instance can attacked the specified attacker; otherwise, <c>false</c>.</returns>
	/// <param name="attackerIdentity">Attacker identity.</param>
	public bool CanAttackable(Char_Identity attackerIdentity)
	{
		// Only people against monsters, or monsters against people, return true. Same-side pairs
		// fall through to false.
		switch(attackerIdentity)
		{
			//적 vs 아군 공격
			case Char_Identity.RECOGNIZE_PEOPLE:
			case Char_Identity.UNRECOGNIZE_PEOPLE:
				if(charIdentity == Char_Identity.MONSTER) return true;
				break;
	
			//몬스터 vs 적, 아군 공격
			case Char_Identity.MONSTER:
				if(charIdentity == Char_Identity.RECOGNIZE_PEOPLE ||
					charIdentity == Char_Identity.UNRECOGNIZE_PEOPLE) return true;
				break;
				
			// An unknown identity logs an error and pauses the editor through Debug.Break before
			// returning false.
			default:
				DebugUtil.Error("BaseCharInfo:CanAttackable error! Unknown Identity");
				Debug.Break();
				break;
		}
		
		return false;
	}
	
	public bool IsinTargetRange(RunTimeLoadable targetObj)
	{
		float criticalDistance = GetActionRange(targetObj);
	
		float dist = Vector3.Distance(m_SelfTransform.position,targetObj.transform.position);
		// The comparison is strict, so a target exactly at the range edge counts as out of range.
		if(dist < criticalDistance)
		{
			return true;
		}
			
		return false;
	}
	
	/// <summary>
	/// Gets the action range. 
	/// Choose the reach(Weapon or attack-range) To get reach. param targetObject as destinated position.
	/// </summary>
	/// <returns>The acting range(Weapon or attack-range.</returns>
	/// <param name="targetObj">Target object.</param>
	public float GetActionRange(RunTimeLoadable targetObj)
	{
		float 		charAttackRange = 0.0f;
		float		targetRadius 	= 0.0f;
		
		//공격 가능 범위(사거리 + 내 몸체+ 상대 몸체 크기 계산.)
		//아이템, NPC를 상대로 할때 Char기반의 parameter를 건드리면 죽는다.
		if(targetObj.m_GoType == GameObjType.Char){
			// The cast is guarded only by m_GoType, so any object marked CHAR must be a
			// BaseCharInfo.
			BaseCharInfo target = (BaseCharInfo)targetObj;
			
			// A character this one cannot attack still gets a reach, taken from the SWORD_MAN
			// attack distance rather than this character's own parameter.
			if(target == null || CanAttackable(target.charIdentity) == false)
			{
				charAttackRange = JobConstant.AttackDistance(PC_JOB.SWORD_MAN);
			}
			else
			{
				charAttackRange	= parameter.attackRange;
			}
		
			targetRadius = target.actorCollider.GetRadius(transform);		//상대 몸체 반지름.
		}
		
		// The result is reach plus both body radii. For example, attackRange 2 with radii 0.5 and
		// 0.5 gives 3. A target that is not a character contributes neither reach nor radius, so
		// only this character's radius counts.
		float 		criticalDistance = charAttackRange + actorCollider.GetRadius(targetObj.transform) + targetRadius;
		
		return criticalDistance;
	}
	
	/// <summary>
	/// Determines whether this instance is inside range of the specified target object RangeTarget findRange.
	/// </summary>
	/// <returns><c>true</c> if this instance is inside range the specified targetObj findRange; otherwise, <c>false</c>.</returns>
	/// <param name="targetObj">Target object.</param>
	/// <param name="findRange">Find range.</param>
	/// <param name="distance">Distance.</param>
	public bool IsInsideRange(GameObject targetObj, float findRange, out float distance)
	{
		float criticalDistance = findRange;
		float targetRadius     = 0.0f;
		
		BaseCharInfo baseCharInfo = targetObj.GetComponent<BaseCharInfo>();
		if(baseCharInfo)
		{
			targetRadius = baseCharInfo.actorCollider.GetRadius(transform);
		}
		
		criticalDistance = criticalDistance + actorCollider.GetRadius(targetObj.transform) + targetRadius;
		// distance is always written, even when the target is out of range. A target without
		// BaseCharInfo adds no radius.
		distance = Vector3.Distance(m_SelfTransform.position, targetObj.transform.position);
		
		if(distance < criticalDistance)
		{
			return true;
		}
			
		return false;
	}
	
	/// <summary>
	/// 캐릭 인포 게임오브젝트 파괴는 에디트 하지말아라! 게임도중에 어떤 에러가 나는지 찾기 힘들어 진다!ㅡㅡ
	/// </summary>
	public override void DestroySelf(){
		
		if(IsPlayer()){
			DebugUtil.Warning(gameObject.name+" - DestroySelf called");
		}
		
		base.DestroySelf();
	}

	/// <summary>
	/// Sets the position.
	/// </summary>
	/// <param name="pos">Position.</param>
	public void SetPosition(Vector3 pos)
	{
		transform.position = pos;
	}
	
	public void SetTransform(Transform trans)
	{
		transform.position = trans.position;
		transform.rotation = trans.rotation;
	}

	/// <summary>
	/// 캐릭터를 타겟 위치를 바라보게 하는 처리
	/// 회전도 하고 캐릭터 컨트롤러도 쓰므로 이렇게 구성함.!
	/// </summary>
	/// <param name="lookPos">Look position.</param>
	public virtual void Look(Vector3 lookPos)
	{
		//캐릭 회전 불가능 이면, 빠져 나감.
		if(actorCtrler.aniStateController.IsHolding()){
			// While the animation state is holding, neither rotation nor target lookup happens.
			return;
		}
		
		if(isContolledByUser && GetWeapon(0).rangetype == WeaponType.Ranged)
		{
			HashSet<BaseCombatAgent>	tmpAttackableList = new HashSet<BaseCombatAgent>();
			tmpAttackableList.Clear();
			
			// GetTargetOne fills the set. When it finds nothing, the character does not turn at
			// all.
			GetWeapon(0).GetTargetOne(charIdentity, tmpAttackableList);
			
			//활에서 타겟이 검색이 체크안되는 경우라면.. animation만 나가고 타겟은 체크 안되서
			//방향이 이상하게 나와버림
			if(tmpAttackableList.Count == 0)	return;
			
			// HashSet order is not defined, so "first" here means whichever element the enumerator
			// yields first.
			HashSet<BaseCombatAgent>.Enumerator enumerator = tmpAttackableList.GetEnumerator();
			enumerator.MoveNext();
			BaseCombatAgent firstTarget = enumerator.Current;				
			
			lookPos = firstTarget.transform.position;
		}

		transform.LookAt(lookPos);
		
		//ANIMATION 도중 Y축 값이 이상하게 변할 수 있어서 강제 정렬.
		Quaternion charRotateion = transform.rotation;
		// Clearing x and z of the quaternion strips the pitch and roll that LookAt adds when
		// lookPos sits at a different height.
		charRotateion.x = 0;
		charRotateion.z = 0;
		transform.rotation = charRotateion;
	}
	
	/// <summary>
	/// 이동시킴!
	/// </summary>		
	public virtual void Move(Vector3 delta, bool collideChar)
	{
		MoveTransform(delta);
	}
	
	/// <summary>
	/// Moves the transform. 이동 후 지면 충돌 위치로 떨어뜨린다.
	/// </summary>
	/// <param name="delta">Delta.</param>
	private void MoveTransform(Vector3 delta)
	{
		Vector3 pos = transform.position + delta;
	
		// After moving, the position drops onto whatever collision lies below it.
		transform.position  = SystemUtil.GetDrop2Collision(pos);
	}
	
	/// <summary>
	/// Gets the layer maskfor move capsul.
	/// </summary>
	/// <returns>The layer maskfor move capsul.</returns>
	protected virtual int GetLayerMaskforMoveCapsul()
	{
		// NameToLayer returns -1 for a missing layer. Masking the shift with 0x1F keeps it in
		// 0..31, so for example Char on layer 8 and Follower on layer 9 give 0x100 | 0x200 =
		// 0x300.
		int width = LayerMask.NameToLayer("Char"); 
		int ret   = 1 << width;
		
		width	  = LayerMask.NameToLayer("Follower"); 
		ret 	  |= 1 << (width & 0x1F);
		
		return ret;
	}
	
	/// <summary>
	/// 캐릭터끼리 충돌했는지 여부.
	/// </summary>
	[SerializeField()]
	protected bool m_charCollide;
	
	/// <summary>
	/// Move the specified pos and collideChar.
	/// 캐릭터 컨트롤러나 지타입 둘 다 체크 할 수 있는 방식 필요해서 capsul 이용
	/// </summary>
	/// <param name="delta">Delta.</param>
	/// <param name="collideChar">If set to <c>true</c> collide char.</param>
	public void MoveCapsule(Vector3 delta, bool collideChar)
	{
		// A zero delta skips the sweep entirely and leaves m_charCollide at its previous value.
		if(delta.magnitude == 0) {
			return;
		}
		//삭제 되었을때 처리?
		if(actorCollider.isValidCharCtrler == false) {
			return;
		}
		
		m_charCollide = false;
		
		float radius = actorCollider.GetRadius(null);;
		
		//이동전 캐릭터 컨트롤러.
		Vector3 typical_point0 = transform.position + actorCollider.center + Vector3.down  * (actorCollider.height * 0.5f);
		Vector3 typical_point1 = typical_point0 + Vector3.up * actorCollider.height;
		
		Vector3 typical_direction = delta;
		RaycastHit typical_hit = new RaycastHit();
		
		if(collideChar){
			int LayerMask = GetLayerMaskforMoveCapsul();
			
			// The capsule is swept along delta for exactly its length, using the pre-move capsule
			// from bottom point to top point.
			m_charCollide = Physics.CapsuleCast(typical_point0,typical_point1,radius,typical_direction,out typical_hit,typical_direction.magnitude,LayerMask);
			
			if(m_charCollide)
			{
				// On a character hit only the horizontal part is dropped. The vertical part of
				// delta still reaches the collider, so falling and ground snapping go on.
				delta.x = 0;
				delta.z = 0;
			}
		}

		actorCollider.Move(delta);
	}
#region change_ordinary_model

/// <summary>
	/// 배열 넣은곳은 인덱스를 숫자로 주자. 
	/// </summary>
	[SerializeField()]
	private GameObject[]	m_nextModels;
	
	/// <summary>
	/// 지정한 인덱스의 모델로 교체한다.
	/// </summary>
	/// <param name="i">The index.</param>
	public virtual void ChangeBaseModel(int i)
	{
		// An out-of-range index logs and changes nothing.
		if(i < 0 || i >= m_nextModels.Length){
			DebugUtil.Error("RunTimeLoadable:ChangeBaseModel i = "+i);
			return;
		}

		// The new model is parented at the local origin with no rotation. The old animation handle
		// object is then destroyed, which replaces the visible model.
		GameObject model = Instantiate(m_nextModels[i]) as GameObject;
		
		model.transform.parent = this.transform;
		model.transform.localPosition = Vector3.zero;
		model.transform.localRotation = Quaternion.identity;		
		Destroy(actorCtrler.aniStateController.aniHandler.aniHandle.gameObject);
	}
#endregion
#region Skill
/// <summary>
/// Gets the skill count.
/// 스킬개수
/// </summary>
/// <value>The skill count.</value>
public virtual int totalSkillCount
{
	get
	{
		return 0;
	}
}

public virtual int					meleeSkillCount
{
	get
	{
		return 0;
	}
}

public virtual int					rangedSkillCount
{
	get
	{
		return 0;
	}
}

/// <summary>
/// Runs the skill. index.
/// </summary>
/// <param name="i">The index.</param>
public virtual void RunSkill(int i)
{
}

/// <summary>
/// Determines whether this instance is enough MP for skill the specified index.
/// AI check : mp condition
/// </summary>
/// <returns><c>true</c> if this instance is enough MP for skill the specified index; otherwise, <c>false</c>.</returns>
/// <param name="index">Index.</param>
public virtual bool IsEnoughMPForSkill(int index)
{
	return true;
}

public virtual void RequestMenu()
{
}
#endregion

	/// <summary>
	/// 강제 제거 이펙트 관리 처리.
	/// 텔레포트같은 것으로 이동시 이펙트 강제 제거
	/// </summary>
	public void DetachGameEffectAll(){
		
		// All effects are removed through the reactor, whatever their remaining duration.
		reactor.gameEffectManager.RemoveAllEffect();
	}
}
