/*
 * Scene entry for character select and create. On load it drops any previously selected character.
 * Once per app run, and only for one service type, it fetches and shows a banner.
 */
using LitJson;
using UnityEngine;

public class CharSelectAndCreateSceneMain : CharacterSceneMain
{
	public override void UpdateInput(POINTER_INFO ptr)
	{

	}
		
	static bool s_bannerShown = false;
	
	public override void OnLevelLoaded()
	{
		base.OnLevelLoaded();

		// Logo Manager에서 지우려 했으나.. 위치 유령사태
		SystemManager.Instance.userInfo.RemoveSelectedUserChar();
		
		if(s_bannerShown == false &&
		   SystemManager.Instance.serviceMgr.currentService == ServiceType.KakaoTalk )
		{
			SystemUtil.GetBannerDataAndShow("http://203.0.113.11:35000/banner/get_info");
			s_bannerShown = true;
		}
	}
}
