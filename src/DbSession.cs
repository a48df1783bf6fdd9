using System;

/// <summary>
/// A life session kept by the game server: the life is spent until ReservedUntil.
/// </summary>
public class DbSession
{
	public DateTime ReservedUntil;
}
