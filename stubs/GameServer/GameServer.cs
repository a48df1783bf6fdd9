// Stand-in for the game's own server, in memory: players' levels and pictures, life sessions and the server's time; the game's calls answer JSON.
using System;
using System.Collections.Generic;
using LitJson;

public static class GameServer
{
	class Player { public int Level = 1; public string Picture; public List<DateTime> Sessions = new List<DateTime>(); }

	static readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
	static DateTime? time;
	public static readonly List<string> Exits = new List<string>();
	static DateTime Now { get { return time ?? DateTime.UtcNow; } }

	// Host calls.
	public static void Reset() { players.Clear(); Exits.Clear(); time = null; }
	public static void SetTime(DateTime? now) { time = now; }
	public static void SetPlayer(string id, int level, string pictureBase64) { Get(id).Level = level; Get(id).Picture = pictureBase64; }
	public static void AddSession(string id, DateTime reservedUntil) { Get(id).Sessions.Add(reservedUntil); }

	static Player Get(string id)
	{
		if (!players.ContainsKey(id)) players[id] = new Player();
		return players[id];
	}

	// The game's calls: {"players":[{"id","level","picture"}]} for the ids that play, in the order asked.
	public static string GetPlayers(string[] ids)
	{
		List<object> list = new List<object>();
		foreach (string id in ids)
			if (players.ContainsKey(id)) list.Add(new { id, level = players[id].Level, picture = players[id].Picture });
		return JsonMapper.ToJson(new { players = list });
	}

	// {"time":T,"sessions":[{"reservedUntil":T}]}, the sessions still running; times in round-trip ("o") form.
	public static string GetSessions(string id)
	{
		DateTime now = Now;
		List<object> list = new List<object>();
		if (players.ContainsKey(id))
			foreach (DateTime until in players[id].Sessions)
				if (until > now) list.Add(new { reservedUntil = until.ToString("o") });
		return JsonMapper.ToJson(new { time = now.ToString("o"), sessions = list });
	}

	// {"ok":true}; the player's id is kept in Exits.
	public static string Exit(string id)
	{
		Exits.Add(id);
		return JsonMapper.ToJson(new { ok = true });
	}
}
