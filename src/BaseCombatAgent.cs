using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using PublicDefine.AniEvent;

//================================================
// 전투 관련 기능 처리 클래스
//================================================		

public class BaseCombatAgent : MonoBehaviour 
{
	//========================================
    // member
    //========================================
    public BaseCharInfo m_CharInfo ;
	protected CombatData m_targetData;
	protected Queue<BaseSkill> m_skillQue = new Queue<BaseSkill>();

	protected LinkedList<CombatData> m_targetList = new LinkedList<CombatData>();
	protected LinkedList<BaseCombatAgent> m_friendlyLinkList = new LinkedList<BaseCombatAgent>();

	[SerializeField]
	internal bool	 m_barrierUse = false;

	/// <summary>
	/// One entry per active barrier; barrierUse is true while any remain, so stacked barriers need
	/// matching pops.
	/// </summary>
	private Queue<bool> m_barrierQue = new Queue<bool>(); //배리어가 있을때 카운트 true, 없을때 false (여러개시 true가 여러번 들어옴)

	private HashSet<BaseCombatAgent>	targetList_meleeSkill = new HashSet<BaseCombatAgent>();
	
	/// <summary> 현재 타겟</summary>
	public BaseCombatAgent target {
		get {
			if( m_targetData == null ) return null ;
			if( m_targetData.m_target == null ) return null ;
			
			return m_targetData.m_target ;
		}
	}
	
	/// <summary> 피격시 플래시 사용 여부</summary>
	public virtual bool useDamagedFlash {
		get {
			return true ;
		}
	}
	
	/// <summary> 배리어 사용 중인지?</summary>
	public bool barrierUse {
		get {
			if( m_barrierQue.Count == 0 ) return false ;
			
			return true ;
		}
	}


	private void Start() 
	{

	}
	
	/// <summary> 캐릭터 기본 정보를 인터페이스에 출력하도록 한다.</summary>
	public virtual void Initialize() {

	}
	
    #region 우호적인 단체 처리 
    /// <summary> 우호적인 단체 캐릭터의 리스트에 추가한다.</summary>
    /// <param name="friendlyAgent">추가할 캐릭터</param>
    public void AddFriendlyLinkList( BaseCombatAgent friendlyAgent ){
        m_friendlyLinkList.AddLast(friendlyAgent);
    }
    
    /// <summary> 우호적인 단체 캐릭터의 리스트에서 삭제한다.</summary>
    /// <param name="friendlyAgent">삭제할 캐릭터</param>
    public void DeleteFriendlyLinkList(BaseCombatAgent friendlyAgent){
		m_friendlyLinkList.Remove( friendlyAgent ) ;
    }
    #endregion

    #region 전투하고 맞춰주고 죽게 하기
    //=============================
    // 기본공격을 한다
    //=============================
    public virtual void DoAttack( Weapon weapon ) {
		DebugUtil.Log( "BaseCombatAgent:DoAttack" );
	}
	
	/// <summary> 피해를 받았을 때 공격자를 타겟 리스트에 반영한다.</summary>
	/// <param name="info">피해량에 대한 정보</param>
	public virtual void OnDamage(CombatNotifyInfo info)
    {
		if( info.caller ){
			// A known attacker gains aggro equal to the damage; a new one enters with the damage
			// as its starting aggro.
			if( ExistTarget( info.caller ) ){
				UpdateAgro( info.caller,  info.damage ) ;
				UpdateTarget(true);	
			}else{				
				CombatData data = new CombatData(info.caller, info.damage);
				CheckInsertTarget(data);
			}	
						
		}
		
		// 우호단체한테 이야기한다.
		NotifyFriendlyList( info.caller ) ;
	}
	
	/// <summary> 캐릭터를 체력 회복 시킨다.</summary>
	/// <param name="info">피해량에 대한 정보</param>
	public virtual void OnPositiveHP(CombatNotifyInfo info)
    {
		m_CharInfo.notifyObservers( info );
	} 
	
	
	/// <summary> 단체 알림</summary>
	/// <param name="attacker">공격자</param>
	protected void NotifyFriendlyList( BaseCombatAgent attacker ){
		// Allies add the attacker with aggro 1, so their own attackers with real damage outrank
		// it.
		foreach (BaseCombatAgent askingFriendlyAgent in m_friendlyLinkList) {
			CombatData data = new CombatData(attacker, 1);
			askingFriendlyAgent.CheckInsertTarget( data ) ;
		}
	}
	
	
	/// <summary> 스킬 적중 시에만 들어오도록 한다. 각각의 스킬은 BaseSkill을 상속하여 구현한다.</summary>
	/// <param name="attackType">공격타입</param>
	/// <param name="weapon">무기</param>
	/// <param name="skill">스킬</param>
	/// 
	public virtual void DoSkill( int attackType, Weapon weapon, BaseSkill skill ) {

		//  안쪽 타겟 리스트에서 입력과 같은 타입이 있는지 찾는다.		
		//	싱글인지 멀티인지 타입을 리턴 받는다.
		
		if (skill.rangeType == SkillRangeType.Melee) 
		{
			DoMeleeSkill(attackType, weapon, skill);
			
		}
		else 
		{
			DoRangedSkill(attackType, weapon, (RangedSkill)skill);
		}
	}
	
	/// <summary> 스킬을 이용해 적중 시키고 대미지 효과를 적용한다.</summary>
	/// <param name="attackType">공격 타입</param>
	/// <param name="weapon">무기</param>
	/// <param name="skill">스킬</param>
	protected virtual void DoMeleeSkill(int attackType, Weapon weapon, BaseSkill skill) {
	    targetList_meleeSkill.Clear();
		skill.GetAffectTarget(this, ref targetList_meleeSkill); //일단 스킬하나가 여러가지의 속성을 가질 수 있으므로 공격 가할 타갯만 리턴해온다.

		// Editor-only sanity check: a harmful skill must only hit attackable targets, a helpful
		// one only non-attackable ones; a mismatch aborts the whole skill.
		if(Application.isEditor)
		{
			if( skill.skillBenefitType == SkillBenefitType.Negative)
			{
				foreach( BaseCombatAgent attackTarget in targetList_meleeSkill ) 
				{			
				
					if(m_CharInfo.CanAttackable(attackTarget.m_CharInfo.charIdentity) == false)
					{
						DebugUtil.Error("DoMeleeSkill: " + name + " negative " + attackTarget.name);
						return;
					}
				}
			}
			else
			{
				foreach( BaseCombatAgent attackTarget in targetList_meleeSkill ) 
				{			
				
					if(m_CharInfo.CanAttackable(attackTarget.m_CharInfo.charIdentity) == true)
					{
						DebugUtil.Error("DoMeleeSkill: " + name + " positive " + attackTarget.name);
						return;
					}
				}
			}
		}

		switch ((SkillAniEvent_ActionType)attackType) 
		{
		case SkillAniEvent_ActionType.all: //풀 액션
			skill.OnAffectStart();
			break;
			
		case SkillAniEvent_ActionType.effect_only://스킬 이펙트만 발동한다.
			skill.OnAffectStart();
			// Effect-only fires the visual and stops before any damage is applied.
			return; //이펙트만 사용할 경우 타겟등을 구할 필요가 없다. stun류만 사용할 경우 먼저 이펙트를 통한 문제를 해결하고 이후에 적용한다.
		}

		if( targetList_meleeSkill.Count == 0) {//발사체 등 실모션 없이 타겟이 없을 경우
			return;
		}
	          
	    if(skill.useRotate == true )
	    {
		   RotateToTarget();
	    }
	    

		// Checks the skill's own action type, which can differ from the attackType passed in.
		if( skill.skillActionType != SkillAniEvent_ActionType.effect_only)
		{
			bool needVib = false;
			foreach( BaseCombatAgent skilltarget in targetList_meleeSkill ) 
			{ 
				OnMeleeSkillOne(skilltarget, weapon, skill, ref needVib);
			}
			
			if( needVib ) SystemManager.Instance.characterSceneMain.CamVib.DoVib();	
		}
	}

	/// <summary> OnHitReactionStart로 넘어가는 함수</summary>
	/// <param name="skilltarget">타겟</param>
	/// <param name="weapon">무기</param>
	/// <param name="skill">스킬</param>
	/// <param name="needVib">캠 흔들기 체크</param>
	public void OnMeleeSkillOne(BaseCombatAgent skilltarget, Weapon weapon, BaseSkill skill, ref bool needVib )
	{
		if(skilltarget.m_CharInfo.alive == false )
		{
			return;
		}
		
		if(Application.isEditor && skill.skillBenefitType == SkillBenefitType.Negative)
		{
			if(m_CharInfo.CanAttackable(skilltarget.m_CharInfo.charIdentity) == false)
		    {
			    DebugUtil.Log(name + " attack " + skilltarget.name);			
		    }
		}
		
		CombatNotifyInfo combatInfo = new CombatNotifyInfo();
		float damage = 0.0f;
		
		if(skill.skillBenefitType == SkillBenefitType.Negative)
		{
			combatInfo.notifyType = CombatNotifyType.OnDamage;
			damage = CombatManager.CalcDamage(m_CharInfo.parameter.AttackPointMin, m_CharInfo.parameter.AttackPointMax, skilltarget.m_CharInfo.parameter.DefencePoint);
		}
		else
		{
			combatInfo.notifyType = CombatNotifyType.OnPositiveHP;
			damage = CombatManager.CalcPositiveHP(m_CharInfo.parameter.AttackPointMin, m_CharInfo.parameter.AttackPointMax);
		}
		
		// The critical roll applies to heals as well as damage.
		combatInfo.isCritical = CombatManager.CalcCritical(ref damage, GetCriticalChanceRate(), GetCriticalDamageDiameter());
		combatInfo.damage = skill.CalcDamage( damage );
	
		// Results under 1 send no notify, so neither damage nor healing reaches the target, but
		// OnHitAffect below still runs while it lives.
		if( combatInfo.damage >= 1 )
		{
			// Camera shake only when the player's own character lands the hit; the flag is shared
			// across all targets of one skill.
			if(needVib == false && SystemManager.Instance.userInfo.user == m_CharInfo)
			{
				needVib = true;
			}
			
			combatInfo.effectType = EffectType.Complex;
			combatInfo.caller = this;
			combatInfo.sound = weapon.GetSoundClip( combatInfo.isCritical ) ;
			combatInfo.sndVolume = weapon.soundVolume;
			combatInfo.useDamagedFlash = useDamagedFlash;
			
			//피격 이펙트 스킬 or 무기에 따라 달라지도록
			combatInfo.effectType = skill.damageEffectType;
			// A negative skill effect ID means use the weapon's default.
			if(skill.damageEffectID < 0)
			{
				combatInfo.effectID = weapon.AttackDamageEffectID;
			}
			else
			{
				combatInfo.effectID = skill.damageEffectID;
			}
			
			combatInfo.point = m_CharInfo.GetDamagePoint(skilltarget.m_CharInfo);
			
			if(skill.skillBenefitType == SkillBenefitType.Negative)
			{
				skilltarget.OnDamage( combatInfo );
			}
			else
			{
				skilltarget.OnPositiveHP( combatInfo );            
			}			
		}

		
		//몬스터가 사망한 경우 타겟 정보를 업데이트 한다.
		if( skilltarget != null ) {
			// Dead targets leave this agent's target list; live ones get the skill's extra hit
			// effects.
			if( !skilltarget.m_CharInfo.alive ){
				DeleteTarget(skilltarget);
			}else{
				skill.OnHitAffect( skilltarget, combatInfo.damage ) ;
			}
		}
		
	}
	
	
	/// <summary> DOT 스킬을 몬스터에 적용시킨다.</summary>
	/// <param name="skill">DOT 스킬</param>
	/// <param name="DOT_Percent">데미지 페센트</param>
	public void OnDOT_Damage(BaseSkill skill, int DOT_Percent, ref bool needVib )
	{
		if(m_CharInfo.alive == false )
		{
			return;
		}
		
		// Checked from the victim's side: the skill owner's identity must be attackable by this
		// character.
		if(m_CharInfo.CanAttackable(skill.ownerChar.charIdentity) == false) //DOT는 무조건 공격자 시점에서 공격될 수 있는 대상이어야 한다.
		{
			DebugUtil.Log(skill.ownerChar + " attack DOT_Damage" + name);
			Debug.Break();
			return;
		}
		
		CombatNotifyInfo combatInfo = new CombatNotifyInfo();
		
		BaseCombatAgent caller = skill.ownerChar.m_combatAgent;
		
		float fDamage = CombatManager.CalcDamage(skill.ownerChar.parameter.AttackPointMin, skill.ownerChar.parameter.AttackPointMax, m_CharInfo.parameter.DefencePoint);
		combatInfo.isCritical = CombatManager.CalcCritical(ref fDamage, caller.GetCriticalChanceRate(), caller.GetCriticalDamageDiameter());
		
		// Scales full damage by a percent, e.g. 40 at 25% gives 10; truncated, then clamped to at
		// least 1 so a tick always hurts.
		int damage = (int) ( skill.CalcDamage( fDamage ) * DOT_Percent / 100.0f );
		
		if(damage < 1)
		{
			damage = 1;
		}
			
		// Shakes when the player is the one being hit, unlike melee, which shakes when the player
		// attacks.
		if(needVib == false && SystemManager.Instance.userInfo.user == m_CharInfo)
		{
			needVib = true;
		}
		
		combatInfo.notifyType = CombatNotifyType.OnDamage;
		combatInfo.effectType = EffectType.Complex;
		
		combatInfo.caller = skill.ownerChar.m_combatAgent;
		combatInfo.damage = damage;
		combatInfo.useDamagedFlash = useDamagedFlash;
		combatInfo.playDamageAni = false;
		// Final value overrides the Complex set above; ticks show no hit effect or animation.
		combatInfo.effectType = EffectType.None;
		
		Vector3 point = m_CharInfo.actorCollider.GetLookPos(null);
		// Raises the hit point one unit above the look position for the damage display.
		point.y += 1f;
		combatInfo.point = point;
		
		OnDamage( combatInfo ); 
		
	}
	#endregion
	
	#region 사격형 스킬
	
	//--------------------------------------------
	// 총알을 날린다.
	void ExcuteSkillBullet( int nAttackType, BaseSkill skill, List<BaseCombatAgent> targetList ) {
		
		
		
		// Fires only when the first weapon slot is ranged and the bullet skill asks for the
		// default fire effect.
		if( m_CharInfo.GetWeapon(0).rangetype == WeaponType.Ranged )
		{
			BulletSkill bSkill = skill.gameObject.GetComponent<BulletSkill>() ;
			if( bSkill != null && bSkill.defaultFireEffectUse ){
				m_CharInfo.GetWeapon(0).Fire( this, bSkill, targetList );
			}
		}
	}
	
	
	/// <summary> 총알 적중 시에만 들어오도록 한다. 각각의 스킬은 BaseSkill을 상속하여 구현한다.</summary>
	/// <param name="attackType">공격타입</param>
	/// <param name="weapon">무기</param>
	/// <param name="rangedSkill">스킬</param>
	protected virtual void DoRangedSkill( int attackType, Weapon weapon, RangedSkill rangedSkill) {	

		switch ((SkillAniEvent_ActionType)attackType) 
		{
		case SkillAniEvent_ActionType.all : //풀 액션
		case SkillAniEvent_ActionType.effect_only://스킬 이펙트만 발동한다.
			if( weapon.rangetype == WeaponType.Ranged ){
				// Turns toward the weapon's chosen target before the shot, when it has one.
				BaseCombatAgent nearTargetAgent = weapon.lookTarget;
				if( nearTargetAgent != null ) {
					m_CharInfo.Look( nearTargetAgent.transform.position );
				}
			}		
			
			rangedSkill.Shot( this, attackType );
			
			break;
		}
	}

	/// <summary> 총알 적중 시에만 들어오도록 한다. 각각의 스킬은 BaseSkill을 상속하여 구현한다.</summary>
	/// <param name="attackType">공격타입</param>
	/// <param name="weapon">무기</param>
	/// <param name="bullet">총알</param>
	public virtual void AffectSkill( int attackType, Weapon weapon, BaseBullet bullet ) {
		
		DebugUtil.Log( "BaseCombatAgent:AffectSkill" );
	}
	#endregion
	
	
	//=================================
	// 함징에 의한 Damage
	//=================================
	public virtual void OnTrap( int nDamage, int nTrapType = 0 ) {
		DebugUtil.Log( "BaseCombatAgent:OnTrap" );
	}
	

	//=================================
	// 몬스터 객체가 죽었을 경우
	//=================================
	public virtual void OnDie() {
		// Cancels and drops all queued skills so none fires after death.
		ClearSkillQue();	// 더이상 스킬은 못사용하게 한다.
	}

	#region 타겟(대상) 선정관련
	//=================================
	// 타겟(대상)에 몸을 돌린다.
	//=================================	
	public virtual void RotateToTarget() {
		if( m_targetList.Count == 0 ) return;
		if( target == null) return;

		m_CharInfo.Look(target.transform.position);

	}
	
	//=====================================================
	// 스킬 큐 관련....
	//=====================================================
	public void PushSkillQue( BaseSkill skill ) {
		
		// A skill that cannot be used while moving stops pathing before it is queued.
		if( !skill.isMoving ){
			BaseGameMsg stopMsg = new BaseGameMsg(GameMsgType.StopPathMove);			
			m_CharInfo.fsmAgent.GetCurState().Push(stopMsg);
			m_CharInfo.pathAgent.StopPath();
		}
	
		m_skillQue.Enqueue( skill );
	}
	
	public BaseSkill PopSkillQue() {
		// Throws on an empty queue; check with PeekSkillQue or GetSkillQueCount first.
		BaseSkill skill = m_skillQue.Dequeue() ;
		
		return skill ;
	}
	
	public BaseSkill PeekSkillQue() {
		if( m_skillQue.Count == 0 ) return null ;
		BaseSkill skill = m_skillQue.Peek() ;
		
		return skill ;
	}
	
	//	전투 도중 강제로 캔슬할 경우 스킬 리스트를 모드 삭제한다.
	public void ClearSkillQue() {
		
		// Each queued skill is cancelled before the queue is emptied.
		foreach( BaseSkill skill in m_skillQue ) {
			skill.CancelSkill( false ) ;
		}
		m_skillQue.Clear();
	}

	public int GetSkillQueCount()
    {
	    return m_skillQue.Count;
    }
	#endregion

	#region 타겟 리스트 관련
	/// <summary> 전투 가능한 것인지 판단한다.</summary>
	/// <params name="targetAgent">대상</params>
	/// <returns>성공시(TRUE)실패시(FALSE)</returns>
	public bool CanAttack( BaseCombatAgent targetAgent ) {
		if( targetAgent == null ) {
			return false ;
		}
		
		// Asks whether the target may be attacked by this identity, the reverse direction of the
		// caller's own check.
		return targetAgent.m_CharInfo.CanAttackable(m_CharInfo.charIdentity) ;
	}
	
	
	//-------------------!!!!!!!----------------
	// 자기의 타겟을 공격하고 있는 적을 추가한다. 
	public virtual bool CheckInsertTarget( CombatData targetData ) {
		
		// A known target still triggers a target update but is not added again.
		if( ExistTarget(targetData.m_target) ) {
			UpdateTarget( true ) ;
			return false ;
		}
		
		InsertTarget( targetData ) ;
		UpdateTarget( true ) ;
		
		return true ;		
	}
	
	/// <summary> 타겟을 추가한다(기존의 타켓 데이터가 있는지는 체크하지 않는다.)</summary>
	/// <params name="CombatData">공격대상</params>
	/// <returns>리턴값 없음</returns>
	protected void InsertTarget( CombatData targetData ) {
		m_targetList.AddLast(targetData);
	}
	
	public bool DeleteTarget( BaseCombatAgent target ){

		// Removing then returning right away keeps the enumerator from being used after the
		// change.
		foreach (CombatData data in m_targetList)
		{
			if(data.m_target == target)
			{
				m_targetList.Remove(data);
				return true;
			}
		}
		return false;
	}
	
	public void ClearTarget() {
		m_targetList.Clear() ;	
		m_targetData = null ;
	}
	
	public virtual void SetTarget( CombatData newTargetData )  {
		m_targetData = newTargetData;
	}
	
	public virtual void UpdateTarget( bool roateTarget ) {
		
		DoTargetListUpdate( ) ;
	}
	
	// 타겟의 증가분 갱신
	protected void DoTargetListUpdate( ) {
		BaseCombatAgent targetOld = target ;
		
		CombatData newTarget = null;

		//	타겟이 우선권을 가지는 조건은 따로 없음
		if( m_targetList.Count != 0 ) {
			// The oldest entry is the default pick before aggro is compared.
			newTarget = m_targetList.First.Value;	
			if(newTarget != null)
			{
				SetTarget(newTarget);
			}
		} else {
			SetTarget(null);
			return ;
		}

        // Dead or gone entries are gathered first, then removed, since a LinkedList cannot change
        // while enumerated.
        HashSet<CombatData> deleteTargets = new HashSet<CombatData>();
	    foreach (CombatData tmpData in m_targetList)
	    {
	        if(tmpData.m_target == null || tmpData.m_target.m_CharInfo.alive == false)
	        {
	            deleteTargets.Add(tmpData);
	        }
	    }
	    foreach (CombatData deleteData in deleteTargets)
	    {
	        m_targetList.Remove(deleteData);
	    }

		//타겟이 리스트에 없거나 깨졌으면 하나 뽑아서 타겟으로 지정
		// Resets to the first remaining entry, or to none when every entry was removed; the aggro
		// loop below replaces it only with a strictly higher aggro entry.
		SetTarget(m_targetList.Count != 0 ? m_targetList.First.Value : null);
		
		foreach (CombatData tmpData in m_targetList) {
	
			// Strictly higher aggro wins, so on ties the earlier pick stays.
			if( tmpData.m_agro > m_targetData.m_agro ) {
				SetTarget( tmpData );
			}
		}
			
		if( targetOld != target ) {
			RotateToTarget();
		}
	}
	
	
	//-------------------------
	public void UpdateAgro( BaseCombatAgent target, int agroDeleta ) {
		
		foreach (CombatData tmpData in m_targetList) {			
			if( tmpData.m_target == target ){
				tmpData.m_agro += agroDeleta ;
				return ;
			}
		}
	}

	
	/// <summary> 타겟이 있는지?</summary>
	/// <params name="target">타겟</params>
	/// <returns>있으면(TURE),없으면(FALSE)</returns>
	public bool ExistTarget( BaseCombatAgent target ) {
		foreach (CombatData data in m_targetList)
		{
			if(data.m_target == target) 
			{
				return true;
			}
		}
		return false ;
	}
	
	public int targetCount {
		get {
			return m_targetList.Count ;
		}
	}
	
	
	public bool needNewTarget {
		get {
			if( targetCount == 0 ) return true;
			
			// Prunes dead targets first, so the count is checked again after.
			if( m_targetData.m_target == null ) UpdateTarget( true ) ;
			
			if( targetCount == 0 ) return true;
			
			return false ;
		}
	}
	#endregion
	
	#region Behavior 처리 [01/10/11]
	//==================================================
	// 액션 상태로 강제로 전환 시킨다.
	//==================================================
	public bool SendActionStateMessage() {
		BaseGameMsg pushMsg = new BaseGameMsg( GameMsgType.Action ) ;
		
		if( m_CharInfo.fsmAgent != null ) {
			// Assumes a current target; target is dereferenced without a null check.
			pushMsg.m_target = target.m_CharInfo ;
			
			m_CharInfo.fsmAgent.GetCurState().Push( pushMsg );
		}
		
		return true ;
	}
	//-------------------------------------
	// 타겟 리스트에서 자기가 할 수 있는 범위에 가까운 타겟을 검색한다.
	//-------------------------------------
	public bool CheckTargetRange() {
		if( target == null ) {
			return true;
		}

		if( m_CharInfo.IsinTargetRange( target.m_CharInfo ) == false ){
			SendActionStateMessage () ;
			return false;
		}

		return true ;
	}
	
	//------------------
	// 크리티컬 발생 확률
	//------------------
	public virtual float GetCriticalChanceRate() {
		// Default critical chance in percent; subclasses override.
		return 10.0f;
	}

	
	//------------------
	// 크리티컬 발생시 추가 데미지 배율
	//------------------
	public virtual float GetCriticalDamageDiameter() {
		// Default critical multiplier: damage times 1.5.
		return 1.5f ;
	}
	
	#endregion
	
	#region Ai 관련 [01/10/11]
        
    //------------------
    // 랜덤 스킬을 가져온다. ex) PC, NPC
    //------------------
    public combatActionType GetRandomSkill( bool range ) {
    	
    	 ActiveSkillManager	activeSkillMgr = m_CharInfo.reactor.activeSkilManager ;  
    	
    	 return activeSkillMgr.GetRandomSkill( range ) ;
    }


    
    #endregion

	#region 배리어
	
	
	/// <summary>
	/// 배리어를 켠다
	/// </summary>
	public void PushBarrier()
	{
		m_barrierQue.Enqueue(true);
		// The serialized flag mirrors the queue for the inspector.
		m_barrierUse = true;		
	}
	
	public void PopBarrier()
	{		
		// Extra pops are ignored, so the count never goes below zero.
		if(m_barrierQue.Count == 0)
		{
			return;
		}
		
		m_barrierQue.Dequeue();
		
		if(m_barrierQue.Count == 0)
		{
			m_barrierUse = false;
		}
	}
	#endregion
}
