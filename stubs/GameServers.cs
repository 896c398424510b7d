// Stand-in for the game's servers: one loopback HTTP server for the A/B config host (files from a
// folder) and the leaderboard host (scores per level in memory). The game's fixed URLs stay: point
// the standard proxy setting (HttpClient.DefaultProxy) at Proxy and they reach this server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Web;

public class GameServers : IDisposable
{
	readonly HttpListener listener = new HttpListener();
	readonly string configFolder;
	readonly Dictionary<string, Dictionary<string, (string name, int points)>> boards = new Dictionary<string, Dictionary<string, (string name, int points)>>();
	public readonly WebProxy Proxy;

	public GameServers(string configFolder)
	{
		this.configFolder = configFolder;
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		listener.Prefixes.Add("http://+:" + port + "/");
		listener.Start();
		Proxy = new WebProxy("http://127.0.0.1:" + port);
		Serve();
	}

	async void Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try
			{
				context = await listener.GetContextAsync();
			}
			catch (Exception)
			{
				return;
			}
			using (var response = context.Response)
			{
				var body = Answer(context.Request.Url);
				response.StatusCode = body == null ? 404 : 200;
				if (body != null)
					response.OutputStream.Write(body);
			}
		}
	}

	/// <summary>Leaderboards: send?level=&amp;id=&amp;name=&amp;points= keeps a player's best and answers the board, as global?level= does.</summary>
	byte[] Answer(Uri url)
	{
		var query = HttpUtility.ParseQueryString(url.Query);
		if (url.AbsolutePath == "/send" || url.AbsolutePath == "/global")
		{
			var board = boards.TryGetValue(query["level"], out var found) ? found : boards[query["level"]] = new Dictionary<string, (string name, int points)>();
			int points = url.AbsolutePath == "/send" ? int.Parse(query["points"]) : 0;
			if (url.AbsolutePath == "/send" && (!board.TryGetValue(query["id"], out var best) || best.points < points))
				board[query["id"]] = (query["name"], points);
			return JsonSerializer.SerializeToUtf8Bytes(new { leaderboard = board.Values.OrderByDescending(e => e.points).Select(e => new { playername = e.name, e.points }) });
		}
		var file = Path.Combine(configFolder, url.AbsolutePath.TrimStart('/'));
		return File.Exists(file) ? File.ReadAllBytes(file) : null;
	}

	public void Dispose()
	{
		listener.Close();
	}
}
