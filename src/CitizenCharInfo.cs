/*
 * Opens a citizen's menu UI with a friend profile and skills attached. SetProfile stores the
 * profile and an array copy of the skills, and RequestMenu passes both to DynamicUISystem when the
 * tutorial allows this menu type.
 */
using System.Collections.Generic;

public class CitizenCharInfo : BaseCharInfo
{
	private Manuable m_menuable;

	private FriendProfile m_profile;
	private FriendProfileSkill[] m_skill;

	public override BaseReactor reactor
	{
		get
		{
			if (m_reactor == null)
			{
				m_reactor = new FriendReactor();
			}

			return m_reactor;
		}
	}

	public override Manuable menuable
	{
		get
		{
			if (m_menuable == null)
			{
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

	public FriendProfile Profile
	{
		get
		{
			return m_profile;
		}
	}

	/// <summary>
	/// fsmAgent is initialized first because actorCtrler.Init receives it.
	/// </summary>
	protected override void ScanComponents()
	{
		fsmAgent.Init(this);
		actorCtrler.Init(fsmAgent);
	}

	public override void AddParameter()
	{

	}

	public void SetProfile(FriendProfile profile, LinkedList<FriendProfileSkill> skill)
	{
		m_profile = profile;

		// Copying into an array keeps m_skill unaffected by later edits to the caller's list.
		FriendProfileSkill[] skills = new FriendProfileSkill[skill.Count];
		skill.CopyTo(skills, 0);
		m_skill = skills;
	}

	public override void RequestMenu()
	{
		MENU_TYPE availableMenu = SystemManager.Instance.tutorialManager.availableNpcMenu;
		// Nothing from the tutorial manager places no restriction; otherwise only the matching
		// menu type opens.
		if (availableMenu == MENU_TYPE.Nothing ||
		    availableMenu == menuable.menuType)
		{
			DynamicUISystem system = UIPanelManager.instance.GetComponent<DynamicUISystem>();
			system.DoLoadUI((int)menuable.menuType - 1, this, m_profile, m_skill, 0);
		}
	}
}
