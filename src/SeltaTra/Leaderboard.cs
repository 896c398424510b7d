/*
 * Each request is a TickerWait whose nested enumerator is the download. Yielding the request from
 * a ticker coroutine runs Fetch nested, and the caller resumes once Fetch ends. Fetch polls the
 * WWW at each frame's First tick, then parses the JSON into leaderboard. On an error or unparsable
 * text it logs and leaves the list empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SeltaTra.Leaderboard
{
	public class LeaderboardEntry
	{
		public string playername;
		public int points;
	}

	/// <summary>
	/// A request to the leaderboard server: yield it from a ticker coroutine, then read leaderboard.
	/// </summary>
	public class LeaderboardRequest : TickerWait
	{
		protected const string baseUrl = "http://leaderboard.example/";
		public List<LeaderboardEntry> leaderboard = new List<LeaderboardEntry>();

		protected LeaderboardRequest(string url)
		{
			nested = Fetch(url);
		}

		IEnumerator Fetch(string url)
		{
			var www = new WWW(url);
			while (!www.isDone)
				yield return TickerWait.ForUpdate(TickerPriority.First);
			var answer = Facebook.MiniJSON.Json.Deserialize(www.text) as Dictionary<string, object>;
			if (www.error != null || answer == null)
			{
				Debug.Log(url + " error " + www.error);
				yield break;
			}
			// MiniJSON gives integers as long, hence the cast through long to int.
			foreach (Dictionary<string, object> entry in (List<object>)answer["leaderboard"])
				leaderboard.Add(new LeaderboardEntry { playername = (string)entry["playername"], points = (int)(long)entry["points"] });
		}
	}

	/// <summary>
	/// Sends the player's points for the level, then holds the level's board.
	/// </summary>
	public class SendAndGetLeaderboard : LeaderboardRequest
	{
		/// <summary>
		/// Needs Face.Instance with UserId and Name set, as after a successful Login. The level, id
		/// and name are escaped, and points goes in as a plain number.
		/// </summary>
		public SendAndGetLeaderboard(string level, int points)
			: base(baseUrl + "send?level=" + Uri.EscapeDataString(level) + "&id=" + Uri.EscapeDataString(Face.Instance.UserId)
				+ "&name=" + Uri.EscapeDataString(Face.Instance.Name) + "&points=" + points)
		{
		}
	}

	public class GetGlobalLeaderboard : LeaderboardRequest
	{
		public GetGlobalLeaderboard(string level)
			: base(baseUrl + "global?level=" + Uri.EscapeDataString(level))
		{
		}
	}
}
