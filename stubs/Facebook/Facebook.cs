// Stand-in for the Facebook SDK for Unity (namespace Facebook): HTTP methods, callback delegates and MiniJSON, which hands on to LitJson.
namespace Facebook
{
	public enum HttpMethod { GET, POST, DELETE }
	public delegate void FacebookDelegate(FBResult result);
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
}

namespace Facebook.MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json) { return LitJson.JsonMapper.ToObject(json); }
		public static string Serialize(object obj) { return LitJson.JsonMapper.ToJson(obj); }
	}
}
