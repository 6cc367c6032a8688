using UnityEngine;

/// <summary>
/// Skill quick slots are hidden from input until an icon is attached.
/// </summary>
public class SkillIconManager : IconManager {

	[SerializeField]CombatSkillManager m_skillMgr;

	public void Connect(CombatSkillManager skillMgr)
	{
		m_skillMgr = skillMgr;
	}

	public override void ScanSlot()
	{
		base.ScanSlot();
		
		// 이벤트를 받지 못하게 레이어를 변경해준다.
		for(int i=0; i<SlotCount; ++i)
		{
			// Empty slots sit on the invisible layer so they receive no touch events.
			SystemUtil.SetLayerRecursively(GetSlot(i), (int)TagLayerID.Invisible);
		}	
	}

	protected override void OnAfterAttachIcon(int index)
	{
		// Attaching an icon moves the slot back to this manager's layer so it can be tapped again.
		SystemUtil.SetLayerRecursively(GetSlot(index), gameObject.layer);
	}

	//	UI EventHandle
	public override void OnIconClick_1()
	{
		//쿨타임중이면 선입력 받지 않는다
		if (GetSlot(0).coolRunning)
		{
			return;
		}
		DoRunSkill(0);
	}
	public override void OnIconClick_2()
	{
		//쿨타임중이면 선입력 받지 않는다
		if (GetSlot(1).coolRunning)
		{
			return;
		}
		DoRunSkill(1);
	}
	public override void OnIconClick_3()
	{
		//쿨타임중이면 선입력 받지 않는다
		if (GetSlot(2).coolRunning)
		{
			return;
		}
		DoRunSkill(2);
	}
	//	UI EventHandle

	private void DoRunSkill(int nIndex)
	{
		if (initInputBlock)
		{		
			return;
		}
				
		BaseCharInfo le_char = null;
		
		le_char = SystemManager.Instance.userInfo.user;
		
		//자기가 죽으면 스킬 사용불가
		if (!le_char.alive)
		{
			return;
		}
		
		
		// 몬스터가 공격동작 수행중인경우 활성화 비활성화 갱신이 이미 이루워져 있는경우가 있다.
		if (le_char.actorCtrler.aniStateController.IsSkillAniRunning()) 
		{
			return;
		}

		if (SystemManager.Instance.pause)
		{
			return;
		}

		if (m_skillMgr == null)
		{
			return;
		}


		// 스킬 사용		
		float cool_time = m_skillMgr.RunSkill(nIndex);
		// 사용한 스킬에 대해 쿨타임 관련 갱신
		GetSlot(nIndex).RunCool(cool_time);		

		// 다른 스킬들에대해 쿨타임 갱신.
		int icon_max_count = SlotCount;
		

		for(int i=0; i<icon_max_count; ++i)
		{
			UIIconSlot slot = GetSlot(i);
			if (i != nIndex)
			{
				if (slot.coolRunning == false)
				{
					// 아이템이 없는 경우 불필요.
					UIIcon icon = slot.icon;
					if (icon == null)
						continue;

					// Other idle filled slots are disabled for the length of the current animation
					// state.
					slot.AutoDisable(le_char.actorCtrler.aniStateController.curstateLangth);
				}
			}
		}
		this.UpdateManaReqStatus();

	}

	/// <summary>
	/// 마나 소모량에 따라 필요한 마나가 부족하여 스킬공격을 못할경우
	/// 해당 스킬아이콘의 Disable을 조정한다.
	/// </summary>
	public void UpdateManaReqStatus()
	{
		int maxSlotCount = SlotCount;
		for (int i=0;i<maxSlotCount;i++)
		{
			// 아이템이 없는경우 불필요.
			UIIcon icon = GetIcon(i);
			if (icon == null) 
				continue;
			
			// 필요한 마나가 충분한경우 disable 아닌경우 disable처리
			bool enableSkill = m_skillMgr.IsEnoughMPForSkill(i);
			GetSlot(i).SetTransparentDisable(enableSkill);		
			
		}		
	}


}
