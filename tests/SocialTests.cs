/*
 * Tests FacebookCaller's handling of answers and a full TestSocial run against local game servers,
 * reading what it prints to the console.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using SeltaTra;
using UnityEngine;
using Xunit;

public class SocialTests : EngineTest
{
	/// <summary>
	/// One caller for the whole test, so Error and LastDictResult describe only the latest call.
	/// </summary>
	readonly FacebookCaller caller = new FacebookCaller();

	bool Call(FBResult answer)
	{
		// The query delegate answers synchronously, and Done is read right after Run, before any
		// frame step.
		return Ticker.Run(Waits(caller.CallFacebook<string>((query, callback) => callback(answer), "/me"))).Done;
	}

	/// <summary>
	/// Wraps one wait in an enumerator so Ticker.Run can run it.
	/// </summary>
	static System.Collections.IEnumerator Waits(TickerWait wait)
	{
		yield return wait;
	}

	[Fact]
	public void CallFacebookEndsAtOnceOnAnAnswerInTheCallAndReadsItsObject()
	{
		Assert.True(Call(new FBResult("{\"name\":\"Ann\"}")));
		Assert.Equal("Ann", caller.LastDictResult["name"]);

		// An error string sets Error and clears the dictionary.
		Call(new FBResult("{}", "denied"));
		Assert.True(caller.Error);
		Assert.Null(caller.LastDictResult);

		// A JSON array is not an error, but it gives no dictionary.
		Call(new FBResult("[1]"));
		Assert.False(caller.Error);
		Assert.Null(caller.LastDictResult);
	}

	[Fact]
	public void TestSocialLogsInSendsTheScoreAndReadsBothBoardsBack()
	{
		var console = new StringWriter();
		var output = Console.Out;
		// Console output is captured and restored in finally, even if the run throws.
		Console.SetOut(console);
		try
		{
			using (var servers = new GameServers(AppContext.BaseDirectory))
			{
				HttpClient.DefaultProxy = servers.Proxy;
				Add<Face>("Social").gameObject.AddComponent<TestSocial>();
				// Steps up to 1000 frames, stopping once the global board line with the score has
				// been printed.
				for (int i = 0; i < 1000 && !console.ToString().Contains("globalll \npapa 8000"); i++)
				{
					Frame.Step();
					Thread.Sleep(5);
				}
			}
		}
		finally
		{
			Console.SetOut(output);
		}
		Assert.Contains("Facebook name: " + Environment.UserName + "\npapa 8000\n****globalll \npapa 8000", console.ToString());
	}
}
