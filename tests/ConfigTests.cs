/*
 * Tests how config files are looked up and refreshed, plus the statue-mesh editor menu. Each test
 * gets a fresh persistent data directory that already holds one downloaded file, old.yaml. Read is
 * checked against its order of sources, from downloaded files to the level-variation resources to
 * the Default resources. Update serves a temporary directory through GameServers and runs
 * ConfigFile.Update as a coroutine until it ends.
 */
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using UnityEditor;
using UnityEngine;
using Xunit;

public class ConfigTests : EngineTest
{
	/// <summary>
	/// Files written here (list.yaml and variation zips) are what GameServers serves while Update
	/// runs.
	/// </summary>
	readonly string served = Directory.CreateTempSubdirectory().FullName;

	public ConfigTests()
	{
		// A new data path for each test keeps downloads from one test out of the next.
		Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
		Directory.CreateDirectory(ConfigFile.ConfigPath);
		File.WriteAllText(ConfigFile.ConfigPath + "/old.yaml", "old");
	}

	[Fact]
	public void ReadPrefersDownloadThenLevelVariationThenDefault()
	{
		RunnerSaveGame.LevelVariation = "blue";
		WriteResource("blue/old.yaml", "blue old");
		WriteResource("blue/speed.yaml", "blue speed");
		WriteResource("Default/speed.yaml", "default speed");
		WriteResource("Default/coins.yaml", "default coins");

		// old.yaml exists both as a download and in blue, and the download wins; speed.yaml has no
		// download, so blue beats Default; coins.yaml is only in Default; none.yaml is nowhere and
		// gives null.
		Assert.Equal("old", ConfigFile.Read("old.yaml"));
		Assert.Equal("blue speed", ConfigFile.Read("speed.yaml"));
		Assert.Equal("default coins", ConfigFile.Read("coins.yaml"));
		Assert.Null(ConfigFile.Read("none.yaml"));
	}

	[Fact]
	public void UpdateChoosesARandomVariationAndUnpacksItsZip()
	{
		// The '1.0' entry lists only green as a random choice, so the random pick is certain, and
		// variations maps green to its zip.
		File.WriteAllText(served + "/list.yaml", "'1.0':\n  random: [green]\n  variations:\n    green: green.zip\n");
		using (var zip = ZipFile.Open(served + "/green.zip", ZipArchiveMode.Create))
		using (var writer = new StreamWriter(zip.CreateEntry("speed.yaml").Open()))
			writer.Write("green speed");

		Update();

		Assert.Equal("green", RunnerSaveGame.LevelVariation);
		Assert.Equal("green speed", ConfigFile.Read("speed.yaml"));
		// old.yaml is gone, so unpacking the chosen variation replaces what was downloaded before.
		Assert.Null(ConfigFile.Read("old.yaml"));
	}

	[Fact]
	public void UpdateLeavesTheConfigOnAnUnknownVersionOrAMissingList()
	{
		// The list only has a '0.9' entry. Both that and the deleted list must leave the variation
		// empty and the old download in place.
		File.WriteAllText(served + "/list.yaml", "'0.9':\n  random: [green]\n");
		Update();
		File.Delete(served + "/list.yaml");
		Update();

		Assert.Equal("", RunnerSaveGame.LevelVariation);
		Assert.Equal("old", ConfigFile.Read("old.yaml"));
	}

	void Update()
	{
		using (var servers = new GameServers(served))
		{
			// Routes HttpClient requests through the local servers until they are disposed at the
			// end of the using block.
			HttpClient.DefaultProxy = servers.Proxy;
			RunToEnd(ConfigFile.Update());
		}
	}

	[Fact]
	public void StatueMenuMakesTenStatuesOfFivePartsAndLocalizesThem()
	{
		// The menu item must run, build 10 statues of 5 parts each, write prefabs from the first
		// part to the last, and leave no GameObjects in the scene.
		Assert.True(EditorApplication.ExecuteMenuItem("Assets/Create/Statue Meshes"));
		var meshes = StatueMeshes.Instance;
		Assert.Equal(10, meshes.Statues.Length);
		Assert.All(meshes.Statues, statue => Assert.Equal(5, statue.PartNames.Length));
		Assert.Contains("MeshFilter", File.ReadAllText("Assets/Resources/Prefabs/StatuePrefabs/Statue1_part1.prefab"));
		Assert.Contains("MeshFilter", File.ReadAllText("Assets/Resources/Prefabs/StatuePrefabs/Statue10_part5.prefab"));
		Assert.Empty(Object.FindObjectsOfType<GameObject>());

		meshes.LocalizePartNames();
		// Index 9, part index 4 is the last part of the tenth statue.
		Assert.Equal("Statue 10 Pedestal", meshes.Statues[9].PartNames[4]);

		StatueMeshes.Create();
		Assert.True(File.Exists("Assets/Meshes/Statues/Resources/StatueMeshes.asset"));
	}
}
