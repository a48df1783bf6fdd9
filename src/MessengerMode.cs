/// <summary>
/// Whether a broadcast needs at least one listener for its event.
/// </summary>
public enum MessengerMode
{
	DontRequireListener,
	RequireListener
}
