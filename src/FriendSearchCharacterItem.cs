/*
 * Shows one character's class, level and job icon. When its info button is pressed, it passes the
 * stored character index and Friend to the callback given to SetData.
 */
using UnityEngine;

public class FriendSearchCharacterItem : MonoBehaviour
{
	[SerializeField] SpriteText m_charClass;
	[SerializeField] SpriteText m_charLevel;
	[SerializeField] UIStateToggleBtn m_jobIcon;
	[SerializeField] UIButton m_infoBtn;

	private int					m_cIdx;
	private Friend				m_friend;
	private FriendInfoBtnCallBack	m_infobtnCB;

	private void Start()
	{
		m_infoBtn.scriptWithMethodToInvoke	=	this;
		m_infoBtn.methodToInvoke			=	"OnInfoBtn";
	}

	public void SetData(int cIdx, Friend friend, FriendInfoBtnCallBack infobtnCB)
	{
		m_cIdx			=	cIdx;
		m_friend		=	friend;

		m_infobtnCB		=	infobtnCB;
		
		JobInfoTbl jobTable			=	DefaultDBAccessor.Instance.JobInfoTable;

		m_charClass.Text			=	jobTable.GetPreloadedRow((int)m_friend.job).name;
		m_charLevel.Text			=	"Lv. " + m_friend.level;

		// Job values start at 1 for toggle state 0, so job 3 shows state 2.
		m_jobIcon.SetToggleState((int)m_friend.job - 1);

	}

	private void OnInfoBtn()
	{
		m_infobtnCB(m_cIdx, m_friend);
	}
}
