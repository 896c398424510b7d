/*
 * Exercises the social and leaderboard API: it waits for the social API to leave Idle, logs in if
 * needed and stops if that login fails, then overrides the player name, sends a score of 8000 for
 * "test_level" and prints the returned scores followed by the global leaderboard for that level.
 */
using UnityEngine;
using System.Collections;
using SeltaTra;
using SeltaTra.Leaderboard;

public class TestSocial : BaseMonoBehaviour
{
	protected override void Start()
	{
		RunCoroutine(testSocialStuff());
	}

	IEnumerator testSocialStuff()
	{
		// Polls once per update at first ticker priority until the API leaves Idle.
		while(SeltaTra.Face.Instance.State == SeltaTra.Face.ApiState.Idle)
		{
			yield return TickerWait.ForUpdate(TickerPriority.First);
		}
		
		if(SeltaTra.Face.Instance.State != SeltaTra.Face.ApiState.LoggedIn)
		{
			// State is checked again after Login ends, since login can finish without reaching
			// LoggedIn.
			yield return TickerWait.ForCoroutine(RunCoroutine(SeltaTra.Face.Instance.Login()));
			if(SeltaTra.Face.Instance.State != SeltaTra.Face.ApiState.LoggedIn)
				yield break;
		}
		
		Debug.Log("Facebook name: " + SeltaTra.Face.Instance.Name);

        SeltaTra.Face.Instance.Name = "papa";
        var sendScore = new SendAndGetLeaderboard("test_level", 8000);
        yield return sendScore;

        foreach (var score in sendScore.leaderboard)
        {
            print(score.playername + " " + score.points );
        }

        var globalLeaderboard = new GetGlobalLeaderboard("test_level");
        yield return globalLeaderboard;
        print("****globalll ");
        foreach (var score in globalLeaderboard.leaderboard)
        {
            print(score.playername + " " + score.points);
        }
	}

	void Update()
	{
	}
}
