using UnityEngine;

/// <summary>
/// The player's saved state, kept in PlayerPrefs.
/// </summary>
public static class RunnerSaveGame
{
	/// <summary>
	/// The A/B config variation chosen for this player; empty until one is chosen.
	/// </summary>
	public static string LevelVariation
	{
		get { return PlayerPrefs.GetString("LevelVariation"); }
		set { PlayerPrefs.SetString("LevelVariation", value); }
	}

	public static int Coins
	{
		get { return PlayerPrefs.GetInt("Coins"); }
	}

	public static int Revives
	{
		get { return PlayerPrefs.GetInt("Revives"); }
	}

	public static void AddCoinsStore(int amount)
	{
		PlayerPrefs.SetInt("Coins", Coins + amount);
	}

	public static void AddRevives(int amount)
	{
		PlayerPrefs.SetInt("Revives", Revives + amount);
	}

	public static void SetPowerUpOwned(string powerUp, bool owned)
	{
		PlayerPrefs.SetInt("PowerUp " + powerUp, owned ? 1 : 0);
	}
}
