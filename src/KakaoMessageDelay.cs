/*
 * Rate-limits friend messages per user index: a send is allowed once more than 60 seconds of game
 * time have passed since the last recorded one.
 */
using System.Collections.Generic;

public class KakaoMessageDelay
{
	private const float c_messageSendDelay = 60f;
	
	private static Dictionary<int, float> s_lastMsgSendTime = new Dictionary<int, float>();
	
	public static bool CheckFriendMsgCooltime(int uIdx, bool setFlag = true)
	{
		float curTime = UnityEngine.Time.time;		
		bool check = !s_lastMsgSendTime.ContainsKey(uIdx) ||
					 curTime - s_lastMsgSendTime[uIdx] > c_messageSendDelay;

		// With setFlag false this only queries; e.g. sent at 10s, 65s fails, 71s passes.
		if (check && setFlag)
		{
			s_lastMsgSendTime[uIdx] = curTime;
		}	

		return check;
	}
}
