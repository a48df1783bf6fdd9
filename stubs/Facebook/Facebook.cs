// Stand-in for the Facebook SDK for Unity (namespace Facebook): HTTP methods, callback delegates and an empty MiniJSON.
namespace Facebook
{
	public enum HttpMethod { GET, POST }
	public delegate void FacebookDelegate(FBResult result);
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
}

// Nothing here calls MiniJSON; its class stays empty so that the namespace src uses exists.
namespace Facebook.MiniJSON
{
	public static class Json
	{
	}
}
