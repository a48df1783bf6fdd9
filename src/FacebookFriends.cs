using System.Collections.Generic;

/// <summary>
/// The friends listed in the Facebook profile reply.
/// </summary>
public class FacebookFriends
{
	public List<FriendUser> data = new List<FriendUser>();
}
