using midetorJson;
using Xunit;

// The JSON mapping library (midetorJSON over LitJson) and the Kakao reply parser (the Kakao sign-in's reply, mapped, is in LoginTests).
public class JsonTests
{
	// The library's own calls: a request to JSON and back; a friend list reply into its two lists; a reply that does not map is null.
	[Fact]
	public void ARequestMapsToJsonAndABadReplyMapsToNull()
	{
		midetorJSON json = new midetorJSON();
		ReqTutorialStatus req = new ReqTutorialStatus();
		req.tut = 201;
		string text = json.MappingToJson(req);
		Assert.Equal("{\"tut\":201,\"die\":0}", text);
		Assert.Equal(201, json.MappingToObject<ReqTutorialStatus>(text).tut);

		KakaoDataParsor parsor = new KakaoDataParsor();
		KakaoFriendListJSON friends = parsor.ParseFriendList("{\"app_friends_info\":[{\"user_id\":7,\"nickname\":\"Jun\",\"friend_nickname\":\"J\","
			+ "\"hashed_talk_user_id\":\"h7\",\"profile_image_url\":\"a\\\\/b.png\",\"message_blocked\":true}],\"friends_info\":[{\"user_id\":9,"
			+ "\"nickname\":\"Sora\",\"friend_nickname\":\"S\",\"hashed_talk_user_id\":\"h9\",\"profile_image_url\":\"c.png\",\"message_blocked\":false,\"supported_device\":true}]}");
		Assert.Equal((7L, "Jun", true), (friends.app_friends_info[0].user_id, friends.app_friends_info[0].nickname, friends.app_friends_info[0].message_blocked));
		Assert.Equal((9L, "Sora", true), (friends.friends_info[0].user_id, friends.friends_info[0].nickname, friends.friends_info[0].supported_device));
		Assert.Null(parsor.ParseLocalUser("{\"user_id\":"));
		Assert.Null(parsor.ParseFriendList("{\"app_friends_info\":\"none\"}"));
		Assert.Null(midetorJSON.MapToObject<KakaoLocalUserJSON[]>("not json"));
	}
}
