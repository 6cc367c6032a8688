using UnityEngine;

// 번들의 버젼 관리를 하기 위해서
// 번들을 빌드하고 업로드 할때 이 함수에 정의된 스트링을 변경해주어야 합니다.
public class BundleDefine
{
	/// <summary>
	/// The trailing slash lets this be used directly as a folder prefix.
	/// </summary>
	public static string kaVersion = "13120900/";
	public static string gfVersion = "13103000/";

	public static string Version
	{
		get
		{
			ServiceType serviceType = SystemManager.Instance.serviceMgr.currentService;
			switch(serviceType)
			{
				case ServiceType.KakaoTalk :
				{
					return kaVersion;
				}
				case ServiceType.GameForge :
				{
					return gfVersion;
				}
			}
			// Any service other than KakaoTalk or GameForge gets null, so callers must handle a
			// missing version.
			return null;
		}
	}
}
