/*
 * Offers a store-review prompt until the locally saved review version matches the constant used
 * here. Accepting asks the server for a review reward and opens a review page chosen by service
 * type. SaveRewardState writes that same constant after a reward succeeds or was already received,
 * so CheckAndPopup stops showing the panel from then on.
 */
using UnityEngine;
using System.Collections;

public class SuggestReviewPanelController : BaseNetworkPanel
{
	const float c_messageDelay = 1f;

	public void CheckAndPopup()
	{
		LocalUserInfoSystem localUserInfo = SystemManager.Instance.localUserInfo;

		DebugUtil.Log("Last review ver : " + localUserInfo.Info.lastReviewClientVer);

		if (localUserInfo.Info.lastReviewClientVer != "r88509_140221")
        {
            Activate();
            m_mainPanel.BringIn();
        }
	}

	void Close()
	{
		DeactivateAfterTransition();
		m_mainPanel.Dismiss();
	}

	void DoRequestReward()
	{
		// Request Packet begin
		if (IsOkToRequest)
		{
			PacketDef rewardPacket;
			if (SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.ReviewReward, out rewardPacket))
			{
				BeginQueryState(true);
				((ReviewRewardSR)rewardPacket).RequestReviewReward(ResponseReward);
			}
		}
	}

	void ResponseReward(object recvData, int resultCode)
	{
		if (IsOkToReceiveData)
		{
			EndQueryState();

			MessageController msgBox = GlobalUIManager.instance.MessageBox;
			if (resultCode == (int)CrossServerResultCode_Common.SUCCESS)
			{
				SaveRewardState();
				// The success message appears c_messageDelay seconds later, and the review page
				// opens right away. The coroutine holds the query state again during that wait.
				StartCoroutine(ShowMessageBox_Late());
				OpenReviewURL();
			}
			else if (resultCode == (int)ReviewRewardResult.ALREADY_RECEIVED)
			{
                // An already-received reward is recorded as well, so the prompt does not return.
                SaveRewardState();
                msgBox.Popup(9104, MSG_BTN_STYLE.OK);
			}
            else
            {
                msgBox.PopupGlobalError(resultCode);
            }

		}
	}

    void SaveRewardState()
    {
        SystemManager systemMgr = SystemManager.Instance;
        LocalUserInfoSystem localUserInfoSystem = systemMgr.localUserInfo;
        localUserInfoSystem.Info.lastReviewClientVer = "r88509_140221";
        localUserInfoSystem.Save();
    }

	IEnumerator ShowMessageBox_Late()
	{
		// The query state is held for the delay, then ended before the success popup opens.
		BeginQueryState(true);
		yield return new WaitForSeconds(c_messageDelay);
		EndQueryState();
		MessageController msgBox = GlobalUIManager.instance.MessageBox;
		msgBox.Popup(9103, MSG_BTN_STYLE.OK);
	}

	// UI callback
	void OnOKBtn()
	{
		Close();
		DoRequestReward();
	}

	void OnCancelBtn()
	{
		Close();
	}

	static public void OpenReviewURL()
	{
		// A service not listed below leaves the URL empty, and it is still passed to
		// SystemUtil.OpenURL.
		string url = string.Empty;

		switch (SystemManager.Instance.serviceMgr.currentService)
		{
			case ServiceType.KakaoTalk: url = GetReviewURL_Kakao(); break;
			case ServiceType.GameForge: url = GetReviewURL_GameForge(); break;
		}

		SystemUtil.OpenURL(url);
	}

	static string GetReviewURL_Kakao()
	{
		string appCode = string.Empty;
		switch (Application.platform)
		{
			// On Android the app code depends on the target market. Platforms other than Android
			// and iPhone append an empty code to the base path.
			case RuntimePlatform.Android:
				if (SystemManager.Instance.m_AndroidTargetType == SystemManager.TargetType.Google_Market) appCode = "R010A140";
				else appCode = "R010A100";
				break;

			case RuntimePlatform.IPhonePlayer: appCode = "R010A230"; break;
		}

		return "http://203.0.113.10:50900/review/" + appCode;
	}

	static string GetReviewURL_GameForge()
	{
		return "http://s1.tracking.example/track.php?game=mobileanimas&campaign=storereview";
	}
}
