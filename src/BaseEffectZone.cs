using UnityEngine;
using System;

/// <summary>
/// Serializable base for damage or effect zones; the target type decides which agents are searched.
/// </summary>
[System.Serializable]
public class BaseEffectZone {    
    public enum AffectTargetType
	{
		userOnly = 0,                   // 사용자 자신만
		userFriendlyOnly,               // 사용자에게 유리; 사용자의 아군 에이전트 대상.
		enumyOne,                       // 사용자에게 불리; 적에게 가장 가까운 개체.
		enemyFriendlyOnly,              // 적들 서로 사이에 유리; 적 아군 에이전트 대상.
		all                             // 모든 에이전트 대상
	}

    /// <summary>
    /// The default is all, but SearchTarget gathers nothing for all, so a zone left at the default
    /// finds no targets.
    /// </summary>
    [SerializeField]
	private AffectTargetType m_targetType = AffectTargetType.all;
	// 파생 클래스에서 공개되는 것이 아니라 내부 using에 대한 체크를 검사하기 위해 쓰이는 프로퍼티이므로 protected로 한다.
	protected AffectTargetType targetType {
		get {
			return m_targetType;
		}
	}
	
    private BoundCheck m_affecfftBound;
    // 영향받는 범위입니다.
	public BoundCheck affecfftBound {
        get {
            return m_affecfftBound;
        }
        set {
            m_affecfftBound = value;
        }
    }
	
	public virtual void UpdateAffact() {
        
    }
}
