/*
 * One row of the friend-message picker: SetData fills the name and portrait for an account and
 * binds the button to OnSendBtn, which raises Send with the account index and SNS id.
 */
using UnityEngine;

public class FriendMessageListItem : MonoBehaviour
{
	public delegate void SendCB(int toIdx, long snsID, FriendMessageListItem item);

	[SerializeField] SpriteText m_name;
	[SerializeField] KakaoImgDownLoader m_kakaoImgDownLoader;
	[SerializeField] FbImgDownLoader m_fbImgDownLoader;
	ImgDownLoader m_imgDownLoader;

	[SerializeField] UIButton m_sendBtn;

	int m_toIdx;
	long m_snsID;

	#region API
	public event SendCB Send;

	/// <summary>
	/// Chosen on first use from the SNS type and cached, so later changes to the setting do not
	/// switch it.
	/// </summary>
	ImgDownLoader imgDownLoader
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

	public void SetData(UserFriendList account)
	{
		SystemManager system = SystemManager.Instance;
		BaseSNSManager snsManager = system.socialNetworkSystem.snsManager;

		m_snsID = account.FacebookID;
		m_toIdx = account.uIdx;

		// set data to each control
		m_name.Text = snsManager.appFriends.GetFriendName(m_snsID);
		imgDownLoader.ApplyPortrait(m_snsID);
		
		// The button invokes OnSendBtn by method name, so renaming that method breaks the button.
		m_sendBtn.scriptWithMethodToInvoke = this;
		m_sendBtn.methodToInvoke = "OnSendBtn";

	}
	#endregion

	void OnSendBtn()
	{
		if (Send != null)
		{
			Send(m_toIdx, m_snsID, this);
		}
	}
}
