// Friends of one kind (app users or all) by user id, walked with LoopReady / Next / CurrentValue.
using System.Collections.Generic;

public class SNSFriendList
{
	/// <summary>
	/// Keyed by user_id, so an Add with an id already present replaces the earlier friend.
	/// </summary>
	private Dictionary<long, SNSFriend> m_friends = new Dictionary<long, SNSFriend>();
	private IEnumerator<SNSFriend> m_loop;

	public void Add(SNSFriend friend)
	{
		m_friends[friend.user_id] = friend;
	}

	public void Clear()
	{
		m_friends.Clear();
		m_loop = null;
	}

	public bool Contain(long user_id)
	{
		return m_friends.ContainsKey(user_id);
	}

	public string GetFriendName(long user_id)
	{
		SNSFriend friend;
		return m_friends.TryGetValue(user_id, out friend) ? friend.nickname : string.Empty;
	}

	public string GetFriendImgURL(long user_id)
	{
		SNSFriend friend;
		return m_friends.TryGetValue(user_id, out friend) ? friend.profile_image_url : string.Empty;
	}

	public bool SetFriendImgURL(long user_id, string url)
	{
		SNSFriend friend;
		if (!m_friends.TryGetValue(user_id, out friend))
			return false;

		friend.profile_image_url = url;
		return true;
	}

	public void LoopReady()
	{
		// A later Add invalidates this walk, and the next Next then throws. Clear drops the walk
		// instead, so Next then gives false.
		m_loop = m_friends.Values.GetEnumerator();
	}

	public bool Next()
	{
		return m_loop != null && m_loop.MoveNext();
	}

	public SNSFriend CurrentValue()
	{
		// Valid only after Next has returned true. Before LoopReady, m_loop is null and this
		// throws.
		return m_loop.Current;
	}
}
