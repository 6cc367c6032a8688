using midetorJson;
using UnityEngine;
using Xunit;

// Job 24: the JSON mapping library (midetorJSON over LitJson) and the Kakao reply parser.
public class JsonTests
{
	[Fact]
	public void KakaoRepliesAreMappedIntoTheSignedInUserAndFriendLists()
	{
		SystemManager manager = PlayerBoot.Boot();
		EngineLoop.Run(1);
		KakaoManager kakao = manager.socialNetworkSystem.kakaoManager;

		// The SDK bridge answers the Kakao manager's object by message, as AndroidMessageLayer does.
		kakao.gameObject.SendMessage("OnKakaoReceiveLocalUser", "{\"user_id\":88123456789,\"nickname\":\"Mina\","
			+ "\"hashed_talk_user_id\":\"h1\",\"profile_image_url\":\"http:\\\\/\\\\/img\\\\/m.png\",\"country_iso\":\"KR\","
			+ "\"status\":1,\"verified\":true,\"message_blocked\":false}");
		kakao.gameObject.SendMessage("OnKakaoReceiveFriends", "{\"app_friends_info\":[{\"user_id\":7,\"nickname\":\"Jun\","
			+ "\"friend_nickname\":\"J\",\"hashed_talk_user_id\":\"h7\",\"profile_image_url\":\"a\\\\/b.png\",\"message_blocked\":true}],"
			+ "\"friends_info\":[{\"user_id\":9,\"nickname\":\"Sora\",\"friend_nickname\":\"S\",\"hashed_talk_user_id\":\"h9\","
			+ "\"profile_image_url\":\"c.png\",\"message_blocked\":false,\"supported_device\":true}]}");

		Assert.Equal(88123456789L, kakao.userLongID);
		Assert.Equal("88123456789", kakao.userID);
		Assert.Equal("Mina", kakao.localUser.nickname);
		Assert.True(kakao.localUser.verified);
		Assert.Equal("http://img/m.png", kakao.localUser.profile_image_url);
		Assert.Equal("Jun", kakao.appFriends.GetFriendName(7));
		Assert.Equal("a/b.png", kakao.appFriends.GetFriendImgURL(7));
		Assert.False(kakao.appFriends.Contain(9));
		Assert.Equal("Sora", kakao.nomalFriends.GetFriendName(9));
	}

	[Fact]
	public void ARequestMapsToJsonAndABadReplyMapsToNull()
	{
		PlayerBoot.Boot();
		midetorJSON json = new midetorJSON();
		ReqTutorialStatus req = new ReqTutorialStatus();
		req.tut = 201;
		string text = json.MappingToJson(req);
		Assert.Equal("{\"tut\":201,\"die\":0}", text);
		Assert.Equal(201, json.MappingToObject<ReqTutorialStatus>(text).tut);

		KakaoDataParsor parsor = new KakaoDataParsor();
		Assert.Null(parsor.ParseLocalUser("{\"user_id\":"));
		Assert.Null(parsor.ParseFriendList("{\"app_friends_info\":\"none\"}"));
		Assert.Null(midetorJSON.MapToObject<KakaoLocalUserJSON[]>("not json"));
	}
}
