/*
 * Name card for a menu NPC. It shows the menu icon, a lock with its unlock level, and tutorial
 * bubble text taken from the assigned Manuable.
 */
using UnityEngine;

public class MenuNPCNameCard : BubbleTextNameCard
{
	#region Base Game - Serialized Inspector variables
	[SerializeField] private UIStateToggleBtn m_menuIcon;
	[SerializeField] private UIStateToggleBtn m_lockIcon;
	[SerializeField] private SpriteText m_lockLevel;
	#endregion Base Game - Serialized Inspector variables
	
	#region Base Game - private variables
	private Manuable m_menuable;
	#endregion Base Game - private variables
	
	#region Base Game - Public variables
	public Manuable menuable
	{
		get
		{ return m_menuable; }
		set
		{
			// Assigning refreshes the icon and the lock at once; the value must not be null,
			// because its menuIcon is read right away.
			m_menuable = value;
			SetIcon( m_menuable.menuIcon );
			UpdateLock();
		}
	}
	#endregion Base Game - Public variables
	
	#region Public method
	public void SetIcon(Icon icon)
	{
		// When the Europe alternative-resource setting is on, Skill is swapped for Skill_alt; the
		// enum value is then used as the toggle state index.
		if (SystemManager.Instance.serviceMgr.currentSetting.useAlternativeResource_Europe &&
		    icon == Icon.Skill)
		{
			icon = Icon.Skill_alt;
		}
		m_menuIcon.SetToggleState((int)icon);
	}
	
	public void UpdateTutorialText(int setnum)
	{
		bool success = false;

		SystemManager system = SystemManager.Instance;
		TutorialManager tm	= system.tutorialManager;
		// Text is shown only in tutorial mode, with a set number other than -1, and when the table
		// has an entry for this menu type and set.
		if (tm.InTutorialMode && setnum != -1)
		{
			TutorialBubbleXmlLoader tblTuto = system.tutorialBubbleTextList;
			if(tblTuto.CheckAlreadyAdded(m_menuable.menuType, setnum))
			{
				Message = tblTuto.GetBubbleText( m_menuable.menuType, setnum );
				success = true;
			}
		}

		if( !success )
		{
			// Any failed condition clears the message instead of keeping old text.
			Message = null;
		}
	}
	
	//말풍선 가리기
	public override void Hide(bool value)
	{
		base.Hide(value);
		
		// Hides the menu icon together with the bubble.
		m_menuIcon.renderer.enabled = !value;
	}
	#endregion Public method
	
	#region Private Methods
	public void UpdateLock()
	{
		// Below the unlock level, the lock icon is enabled and shows the level; for example,
		// UnlockLevel 5 gives "Lv.5".
		if (!m_menuable.EnoughLevelToAccess)
		{
			m_lockIcon.controlIsEnabled = true;
			m_lockLevel.Text = "Lv." + m_menuable.UnlockLevel;
		}
		else
		{
			m_lockIcon.controlIsEnabled = false;
			m_lockLevel.Text = string.Empty;
		}
	}
	#endregion Private Methods
	
	/// <summary>
	/// Values double as toggle state indexes: Mission is 0, up to Skill_alt at 7.
	/// </summary>
	public enum Icon
	{
		None = -1,
		Mission,
		Inventory,
		Friend,
		Skill,
		Shop,
		Mailbox,
		Evolution,
		Skill_alt,
	}
}
