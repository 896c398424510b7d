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
}
