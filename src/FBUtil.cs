using System.Collections.Generic;
using LitJson;

/// <summary>
/// Reads the Facebook /me reply: the profile's own fields and the friends list.
/// </summary>
public static class FBUtil
{
	public static Dictionary<string, string> DeserializeJSONProfile(string json)
	{
		Dictionary<string, string> profile = new Dictionary<string, string>();
		JsonData data = JsonMapper.ToObject(json);
		// Only plain values are kept; the friends object is read by DeserializeJSONFriends.
		foreach(string key in data.Keys)
		{
			if(!data[key].IsObject && !data[key].IsArray)
				profile[key] = data[key].ToString();
		}
		return profile;
	}

	public static FacebookFriends DeserializeJSONFriends(string json)
	{
		FacebookFriends friends = new FacebookFriends();
		JsonData data = JsonMapper.ToObject(json)["friends"]["data"];
		for(int i = 0; i < data.Count; i++)
		{
			FriendUser friend = new FriendUser();
			friend.FacebookId = (string)data[i]["id"];
			friend.Name = string.Format("{0} {1}", data[i]["first_name"], data[i]["last_name"]);
			friends.data.Add(friend);
		}
		return friends;
	}
}
