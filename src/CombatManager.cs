/*
 * Static combat helpers: a level-based hit roll, critical, damage and heal formulas, a
 * player-versus-player damage scale, and target scans. Each scan gathers candidates (the user, the
 * friend PC and the caller's current target, or the rule manager's or NPC manager's list), skips
 * dead or non-attackable ones, and keeps those inside a BoundCheck or a distance. The private
 * static sets are scratch buffers. Except for the user-friendly cache, each is cleared at the
 * start of the one method that uses it, so its contents only last until that method runs again.
 * Most scans append to the caller's set without clearing it.
 */
using UnityEngine;
using System.Collections.Generic;

//================================================
// 전투 처리 매니저
//================================================
public class CombatManager : MonoBehaviour 
{

	//========================================
    // member
    //========================================
	private static HashSet<BaseCombatAgent> findList_userFriendlyOne = new HashSet<BaseCombatAgent>();
	private static HashSet<BaseCombatAgent> findList_userFriendly = new HashSet<BaseCombatAgent>();
	private static HashSet<BaseCombatAgent> findList_friendByRange = new HashSet<BaseCombatAgent>();
	private static HashSet<BaseCombatAgent> scanList_byRange = new HashSet<BaseCombatAgent>();
	private static HashSet<BaseCombatAgent> scanList_forAttackOne = new HashSet<BaseCombatAgent>();
	private static HashSet<BaseCombatAgent> scanList_forAttack = new HashSet<BaseCombatAgent>();
	
	/// <summary>
	/// Filled by GetUserFriendlyList only while empty; nothing in this class clears it, so once it
	/// is filled it is returned as is.
	/// </summary>
	private static HashSet<BaseCharInfo> m_scanList_UserFriendly = new HashSet<BaseCharInfo>();
	
	
	//행동 성공 여부를 판단한다.
	public static bool CheckAttackOccured( BaseCombatAgent attacker, BaseCombatAgent defencer ){
		
		
		if( attacker == null )
		{		
			DebugUtil.Log("no attacker");
			return false;
		}
		if( defencer == null )
		{
			DebugUtil.Log( "no defencer" );
			return false;
		}
		
		//미션이 종료 되면 적용 되지 않는다.
		if( ((MissionSceneMain)SystemManager.Instance.sceneMain).m_RuleMgr.missionSuccess != MissionSuccessType.None ) return false ; 
	
	
		//판단기준은 레벨
		int nLevelGap = 0;		
		// Positive means the attacker is higher. Example: attacker level 10, defender level 13
		// gives -3, which maps to a 92% chance below.
		nLevelGap = attacker.m_CharInfo.Level - defencer.m_CharInfo.Level;
		
		float fRate = 0.0f;
		
		// Any level advantage, however small, gives a 100% chance.
		if( nLevelGap >= 1 )		//내가 상대보다 레벨이 높으면
		{
			fRate = 100.0f;
		}
		else if( nLevelGap <= -8  )		//내가 상대보다 레벨이 크게 낮으면
			
		{
			fRate = 1.0f;
		}		
		else
		{
			// Gaps above zero and below -7 are handled above, so these eight cases cover every
			// remaining value.
			switch( nLevelGap )
			{
			case -7:
				{
					fRate = 30f;
				}
				break;
			case -6:
				{
					fRate = 60f;
				}
				break;
			case -5:
				{
					fRate = 80f;
				}
				break;
			case -4:
				{
					fRate = 90f;
				}
				break;				
			case -3:
				{
					fRate = 92f;
				}
				break;
			case -2:
				{
					fRate = 94f;
				}
				break;
			case -1:
				{
					fRate = 96f;
				}
				break;
			case 0:
				{
					fRate = 98f;
				}
				break;
			}
		}
		
		//fRate는 퍼센트 단위이므로 100을 곱해서 랜덤값 구해주고 비교한다.
		float rand = Random.value * 100.0f;
		
		
		// Random.value scaled to 0..100 is compared with the percentage, so the action succeeds
		// with roughly fRate percent probability.
		if( rand < fRate )
		{
			return true;
		}
		
		return false;		
	}
	
	/// <summary>
	/// 크리티컬의 성공 여부를 판단한다.
	/// </summary>
	/// <param name="nomalDamage"></param>
	/// <param name="chanceRate"></param>
	/// <param name="damageDiameter"></param>
	/// <returns></returns>
	/// 
	public static bool CalcCritical( ref float nomalDamage, float chanceRate, float damageDiameter )
	{
		// A crit happens when the roll is at or below chanceRate. With the base agent's 10 and
		// 1.5, about one hit in ten is multiplied, e.g. 40 becomes 60; on a miss the damage is
		// left untouched.
		float rand = Random.Range( 0.0f, 100.0f);
		
		if( rand > chanceRate )
		{
			return false;
		}
		
		// 크리티컬 추가 데미지에 대한 처리
		nomalDamage = ( nomalDamage * damageDiameter );
		
		
		return true;
		
	}
	
	
	/// <summary>
	/// 데미지를 계산 한다.
	/// </summary>
	/// <param name="attackPointMin"></param>
	/// <param name="attackPointMax"></param>
	/// <param name="defencePoint"></param>
	/// <returns></returns>
	public static float CalcDamage(  float attackPointMin, float attackPointMax, float defencePoint  )
	{
		// The roll is uniform between min and max; min 20 and max 40 with a roll of 0.5 gives 30.
		float rand = Random.value * (attackPointMax - attackPointMin);
		float addPoint = attackPointMin + rand;
		// The final result works out to roll squared divided by four times defence. Example: 30
		// against defence 15 gives percent 50 and returns 15. A defence of zero makes the float
		// division yield infinity, or NaN if the roll is also zero.
		float percent = addPoint / defencePoint * 25f ;
		
		return addPoint*percent/100.0f;
	}
	
	/// <summary>
	/// 회복량 계산
	/// </summary>
	/// <returns>회복량</returns>
	/// <param name="attackPointMin">Attack point minimum.</param>
	/// <param name="attackPointMax">Attack point max.</param>
	public static float CalcPositiveHP( float attackPointMin, float attackPointMax )
	{
		float rand = Random.value * (attackPointMax - attackPointMin);
		float addPoint = attackPointMin + rand;
		// Healing ignores defence and is a quarter of the roll, so 30 heals 7.5.
		float percent = addPoint * 25f ;
		
		return percent/100.0f;
	}

	/// <summary>
	/// Damage is scaled by the mission scene's P2P factor only when both jobs are set; if either
	/// side has job NONE it is returned unchanged.
	/// </summary>
	public static float CheckP2PDamage( PC_JOB attackerJob, PC_JOB defencerJob, float damage ) {
		if ( attackerJob == PC_JOB.NONE ) return damage;
		if ( defencerJob == PC_JOB.NONE ) return damage;
		
		float newDamage = damage * SystemManager.Instance.missionSceneMain.P2PDamageFactor;
		return newDamage;
	}

	/// <summary>
	///  전투 가능한 유저 우호 단체 1명를 얻어온다.
	/// </summary>
	/// <param name="caller"></param>
	/// <param name="bound"></param>
	/// <returns></returns>
	public static BaseCombatAgent GetTargetListUserFriendlyOne( BaseCombatAgent caller, BoundCheck bound ){
		// The candidates are the user, the friend PC if one exists, and the caller's current
		// target. HashSet.Add already ignores duplicates, so the Contains check only skips a
		// redundant add. Here caller must not be null.
		findList_userFriendlyOne.Clear();
		
		UserInfoSystem userInfoSystem = SystemManager.Instance.userInfo ;
		findList_userFriendlyOne.Add( userInfoSystem.user.m_combatAgent ) ;
		
		if( userInfoSystem.charInfoSystem.friendsManager.friendPcInfo != null	){
			findList_userFriendlyOne.Add( userInfoSystem.charInfoSystem.friendsManager.friendPcInfo.m_combatAgent );				
		}
		
		if( caller.target != null ){
			if( findList_userFriendlyOne.Contains( caller.target) == false )
				findList_userFriendlyOne.Add( caller.target ) ;
		}
		
		float	fAttackDistance = 0.0f ;
		float	fMinDistance = 0.0f ;
		
		BaseCombatAgent	targetCharCombatAgent = null ;
		
		BaseCharInfo	charInfo = null ;
		
		// Called once, before any Intersect call in the loop.
		bound.startIntersect();
		
		foreach (BaseCombatAgent attackTarget in findList_userFriendlyOne ) {			
			charInfo = attackTarget.m_CharInfo ;	
			if( charInfo.alive == false ) continue ;
			if( caller.m_CharInfo.CanAttackable( charInfo.charIdentity ) == false ) continue ;
			if( bound.Intersect( charInfo, out fAttackDistance ) ){
				// The null check accepts the first hit regardless of the initial zero, and then
				// only a strictly shorter distance replaces it, so on a tie the earlier candidate
				// wins.
				if( targetCharCombatAgent == null || fAttackDistance < fMinDistance ){
					targetCharCombatAgent = attackTarget;
					fMinDistance = fAttackDistance;	
				}			
			}						
		}
		
		return targetCharCombatAgent ;
	}
	
	//-----------------------------
	// 전투 가능한 유저 우호 단체 완료 리스트를 얻어온다.
	// targetList : 타겟리스트
	// bound 범위
	public static void GetTargetListUserFriendly( BaseCombatAgent caller, ref HashSet<BaseCombatAgent> targetList, BoundCheck bound ){
		findList_userFriendly.Clear();
		
		UserInfoSystem userInfoSystem = SystemManager.Instance.userInfo ;
		findList_userFriendly.Add( userInfoSystem.user.m_combatAgent ) ;
		
		if( userInfoSystem.charInfoSystem.friendsManager.friendPcInfo != null	){
			findList_userFriendly.Add( userInfoSystem.charInfoSystem.friendsManager.friendPcInfo.m_combatAgent );				
		}
		
		// Unlike the One and ByRange variants, caller may be null here. Then only the user and the
		// friend PC are candidates, and the attackable filter is skipped.
		if( caller ){
			if( caller.target != null ){
				if( findList_userFriendly.Contains( caller.target) == false )
					findList_userFriendly.Add( caller.target ) ;
			}
		}
		
		float	fAttackDistance = 0.0f ;
		
		BaseCharInfo	charInfo = null ;
		
		bound.startIntersect();
		
		foreach (BaseCombatAgent attackTarget in findList_userFriendly ) {			
			charInfo = attackTarget.m_CharInfo ;	
			if( charInfo.alive == false ) continue ;
			if( caller ){
				if( caller.m_CharInfo.CanAttackable( charInfo.charIdentity ) == false ) continue ;
			}
			if( bound.Intersect( charInfo, out fAttackDistance ) ){
				// The agent is appended to the caller's set without clearing it first, so the
				// results of several calls accumulate.
				targetList.Add( charInfo.m_combatAgent ) ;
			}						
		}		
	}
	
	//-------------------------
	// 전투 가능한 유저 우호 단체 거리 범위의 너무 가까우면 안 됨 완료 리스트를 얻어온다.
	// range = 거리값
	// targetList : 타겟리스트
	public static void GetTargetListUserFriendlyByRange( BaseCombatAgent caller, ref HashSet<BaseCombatAgent> targetList, float range ){
		findList_friendByRange.Clear();
		
		UserInfoSystem userInfoSystem = SystemManager.Instance.userInfo ;
		findList_friendByRange.Add( userInfoSystem.user.m_combatAgent ) ;
		
		if( userInfoSystem.charInfoSystem.friendsManager.friendPcInfo != null	){
			findList_friendByRange.Add( userInfoSystem.charInfoSystem.friendsManager.friendPcInfo.m_combatAgent );				
		}
		
		if( caller.target != null ){
			if( findList_friendByRange.Contains( caller.target) == false )
				findList_friendByRange.Add( caller.target ) ;
		}		

		BaseCharInfo charInfo = null ;
		
		float fLength = 0.0f ;
		// No BoundCheck is used here. The filter is a plain straight-line distance from the
		// caller, and only candidates strictly closer than range are kept.
		foreach (BaseCombatAgent attackTarget in findList_friendByRange ) {			
			charInfo = attackTarget.m_CharInfo ;	
			if( charInfo.alive == false ) continue ;
			if( caller.m_CharInfo.CanAttackable( charInfo.charIdentity ) == false ) continue ;
			fLength = Vector3.Distance( caller.transform.position, charInfo.transform.position);
			if( fLength < range ){
				targetList.Add( charInfo.m_combatAgent ) ;
			}
		}
	}
	
	//-----------------------------
	// 전투 가능한 리스트를 얻어온다.
	public static void GetAttackableListByRange( BaseCharInfo callerInfo, float range, HashSet<BaseCombatAgent>	targetList ){
		// This is the only scan that clears the caller's set first; for an unknown identity it
		// therefore comes back empty.
		targetList.Clear() ;
		
		switch( callerInfo.charIdentity ){
		case Char_Identity.NPC_NORMAL :
		case Char_Identity.NPC_RARE :
			SystemManager.Instance.characterSceneMain.npcMgr.ScanInRange( callerInfo.transform, range, targetList );
		    break;

		case Char_Identity.MONSTER :
			scanList_byRange.Clear();						
			SystemManager.Instance.missionSceneMain.m_RuleMgr.GetRuleTargets( callerInfo.m_combatAgent, ref scanList_byRange );
			
			// 리스트를 교집합한다.
			float	fLength = 0.0f ;
			Vector3 callerPos = callerInfo.transform.position;
			
			// Rule targets are filtered only by being alive and strictly within range of the
			// caller's position; no CanAttackable check is made.
			foreach (BaseCombatAgent attackTarget in scanList_byRange ) {			
				// Dead targets are skipped; the scan goes on with the remaining targets.
				if( attackTarget.m_CharInfo.alive == false ){
					continue ;
				}
				
				// 현재위치에서 범위 안에 들었는가?
				fLength = Vector3.Distance(attackTarget.transform.position, callerPos);
				if( fLength < range ){
					targetList.Add( attackTarget ) ;
				}
			}
		    break;
		// Logs an error and pauses the editor; the target list stays empty.
		default :
			DebugUtil.Error( "BaseCharInfo:GetAttackableListByRange error! Unknown Identity" );
			Debug.Break() ;
			break ;
		}
	}
	
	
	public static BaseCombatAgent GetAttackableListForAttackOne( BaseCharInfo callerInfo,
															BoundCheck checkBound ){
		// 일단 적진영인 몬스터만 공격 가능하다.
		
		switch( callerInfo.charIdentity ){
		case Char_Identity.NPC_NORMAL :
		case Char_Identity.NPC_RARE :
			return SystemManager.Instance.characterSceneMain.npcMgr.GetIntersectListForAttackOne( callerInfo.charIdentity, checkBound );			

		case Char_Identity.MONSTER :
			scanList_forAttackOne.Clear();						
			SystemManager.Instance.missionSceneMain.m_RuleMgr.GetRuleTargets( callerInfo.m_combatAgent, ref scanList_forAttackOne );
			
			// 리스트를 교집합한다.
			BaseCombatAgent targetCharCombatAgent = null ;
			// The starting value of 10000 does not limit the search, because the null check always
			// accepts the first intersecting target.
			float	fLength = 10000.0f ;
			float	fAttackDistance = 0.0f ;
			
			foreach (BaseCombatAgent attackTarget in scanList_forAttackOne ) {			
				if( attackTarget.m_CharInfo.alive == false ) continue ;
				
				// 현재위치에서 범위 안에 들었는가?
				if( checkBound.Intersect( attackTarget.m_CharInfo, out fAttackDistance ) ){
					if( targetCharCombatAgent == null || fAttackDistance < fLength ){
						targetCharCombatAgent = attackTarget;
						fLength = fAttackDistance;	
					}			
				}
			}	
			return targetCharCombatAgent ;
		default :
			DebugUtil.Error( "BaseCharInfo:GetAttackableListForAttackOne error! Unknown Identity" );
			Debug.Break() ;
			break ;	
		}

		
		return null;		
	}
	
	//-------------------
	// 몬스터 전체를 리턴한다. 
	// TagetList : 누적할 타겟 리스트
	public static int GetAttackableListForAttack( BaseCharInfo callerInfo,
															BoundCheck checkBound,
															HashSet<BaseCombatAgent>	targetList ){
		
		// This method appends, so the returned count includes entries the set already held.
		// Example: a set holding 2 that gains 3 returns 5.
		switch( callerInfo.charIdentity ){
		case Char_Identity.NPC_NORMAL :
		case Char_Identity.NPC_RARE :
			SystemManager.Instance.characterSceneMain.npcMgr.GetIntersectListForAttack( callerInfo.charIdentity, checkBound, targetList ) ;
		
			return targetList.Count;	

		case Char_Identity.MONSTER :
			// 일단 적진영인 몬스터만 공격 가능하다.
			scanList_forAttack.Clear();						
			SystemManager.Instance.missionSceneMain.m_RuleMgr.GetRuleTargets( callerInfo.m_combatAgent, ref scanList_forAttack );
			
			// 리스트를 교집합한다.
			float	fAttackDistance = 0.0f ;
			
			foreach (BaseCombatAgent attackTarget in scanList_forAttack ) {			
				if( attackTarget.m_CharInfo.alive == false ) continue ;
				
				// 현재위치에서 범위 안에 들었는가?
				if( checkBound.Intersect( attackTarget.m_CharInfo, out fAttackDistance ) ){
					targetList.Add( attackTarget );
				}
			}	
			return targetList.Count;
		default :
			DebugUtil.Error( "BaseCharInfo:GetAttackableListForAttackOne error! Unknown Identity" );
			Debug.Break() ;
			break ;	
		}	
		
		// Reached only after an unknown identity is logged.
		return 0 ;
	}
	
	//===============================================	
	public static HashSet<BaseCharInfo> GetUserFriendlyList() 
	{
		// If the rule manager yields nothing, the lookup is repeated on every call until it
		// returns someone.
		if( m_scanList_UserFriendly.Count == 0 ) {
			SystemManager.Instance.missionSceneMain.m_RuleMgr.GetUserFriendlyList ( ref m_scanList_UserFriendly );
		}
		
		return m_scanList_UserFriendly ;
	}
	
	//-------------------
	// 공격 가능한 유저 우호 단체 1마리 
	public static BaseCombatAgent GetIntersectUserFriendlyOne( Char_Identity callerIdentity, BoundCheck chekBound ) {
		
		HashSet<BaseCharInfo> userFriendlyList = CombatManager.GetUserFriendlyList();
		
		
		float	fLength = 10000.0f ;
		float	fMinLenght = 0.0f ;
		
		BaseCombatAgent	targetCombatAgent = null ;
		
		
		chekBound.startIntersect();
		
		foreach (BaseCharInfo attackTarget in userFriendlyList ) {			
			if( attackTarget.alive == false ) continue ;
			if( attackTarget.CanAttackable(callerIdentity) == false ) continue ;
			
			// 현재위치에서 범위 안에 들었는가?
			if( chekBound.Intersect( attackTarget, out fLength ) ){
				// Keeps the nearest attackable intersecting character, measured by the distance
				// that Intersect returns.
				if( targetCombatAgent == null || fLength < fMinLenght ){
					targetCombatAgent = attackTarget.m_combatAgent;
					fMinLenght = fLength;	
				}			
			}	
		}	
		
		return targetCombatAgent ;		
	}
}
