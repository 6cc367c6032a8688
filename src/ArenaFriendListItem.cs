/*
 * Shows one SNS friend in the arena invite list with a name and a portrait. Before raising
 * InviteConfirmed with the friend's SNS ID and this row, it asks the user to confirm. SetData must
 * run first, because it stores the ID and wires the invite button to OnInviteBtn.
 */
using UnityEngine;

public class ArenaFriendListItem : MonoBehaviour 
{
	//type/////////////////////////////////////////
	public delegate void InviteCB(long snsID, ArenaFriendListItem item);

	//event////////////////////////////////////////
	public event InviteCB InviteConfirmed;
	//component ///////////////////////////
	[SerializeField]	private SpriteText			m_name;
	[SerializeField]    private KakaoImgDownLoader  m_kakaoImgDownLoader;
	[SerializeField]	private FbImgDownLoader		m_fbImgDownLoader;
	private ImgDownLoader m_imgDownLoader;
	[SerializeField]	private UIButton			m_inviteBtn;
	private long m_snsID;

    /// <summary>
    /// Picks the Kakao or the Facebook downloader on first use, based on the current SNS type, and
    /// caches it. Later reads return the cached one.
    /// </summary>
    private ImgDownLoader imgDownLoader
    {
		get
		{
			if(m_imgDownLoader == null)
			{
				if(SystemManager.Instance.serviceMgr.currentSetting.snsType == SNSType.KakaoTalk)
				{
					m_imgDownLoader = m_kakaoImgDownLoader;
				}
				else
				{
					m_imgDownLoader = m_fbImgDownLoader;
				}
			}

			return m_imgDownLoader;
		}
	}
	
	public void SetData(long snsID, string snsName, string picURL)
	{
		m_snsID = snsID;
		m_name.Text = snsName;

		imgDownLoader.portraitID = snsID;
		
		// Kakao portraits load from the given picture URL; the other SNS type loads them from the
		// SNS ID itself.
		if(SystemManager.Instance.serviceMgr.currentSetting.snsType == SNSType.KakaoTalk)
		{
			imgDownLoader.ApplyPortrait(picURL);
		}
		else
		{			
			imgDownLoader.ApplyPortrait(snsID);
		}
		
		m_inviteBtn.scriptWithMethodToInvoke = this;
		m_inviteBtn.methodToInvoke = "OnInviteBtn";
	}
	
	public void DisableButton()
	{
		m_inviteBtn.controlIsEnabled = false;
	}
	
	private void OnInviteBtn()
	{
		MessageController.BuiltText message = MessageController.BuildFormatMessage(9017, m_name.text);
		GlobalUIManager.instance.MessageBox.Popup(message, MSG_BTN_STYLE.Yes_No, new MsgBtnCB(OnInviteConfirm), null);
	}
	
	private void OnInviteConfirm()
	{
		InviteConfirmed(m_snsID, this);
	}
}
