/*
 * Config text is looked up first among downloaded files under the persistent data folder, then in
 * Resources under the saved level variation, then under Default. Update is a coroutine that
 * fetches a manifest keyed by bundle version and picks a random variation when none is saved yet.
 * It then downloads that variation's zip and replaces the downloaded folder with its contents,
 * which Read prefers from then on. RunnerSaveGame.LevelVariation is the state both paths share,
 * and both downloads share one ten-second budget.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;

public class ConfigFile {
	public static string ConfigPath {
		get {
			return Application.persistentDataPath + "/config";
		}
	}

	// Reads from user path /config
	// If it doesn't exist, reads from resources instead
	// Otherwise returns null
	public static string Read (string path) {
		// See if we can find the config file in the user's path
		string userPath = ConfigPath + "/" + path;
		// A downloaded file wins over any bundled resource, and it is matched by the full name
		// including the extension.
		if (File.Exists (userPath)) {
			Debug.Log ("Reading ConfigFile from " + userPath);
			return File.ReadAllText (userPath);
		}

		// Resources paths carry no extension, so "level.yaml" becomes "level" before lookup.
		if (path.EndsWith (".yaml")) {
			path = path.Substring (0, path.Length - ".yaml".Length);
		}

		// Then see if we can find it in Resources, first for the level variation, then the default
		TextAsset levelConfig = Resources.Load(RunnerSaveGame.LevelVariation + "/" + path, typeof(TextAsset)) as TextAsset;
		if (levelConfig == null) {
			levelConfig = Resources.Load("Default/" + path, typeof(TextAsset)) as TextAsset;
		}
		if (levelConfig == null) {
			return null;
		} else {
			return levelConfig.text;
		}
	}
	
	/// <summary>
	/// Removes the whole folder recursively; failures are only logged, so Read keeps returning
	/// whatever remains.
	/// </summary>
	public static void DeleteDownloaded() {
		try {
			if (Directory.Exists(ConfigPath)) {
				Directory.Delete(ConfigPath, true);
			}
		} catch (Exception e) {
			Debug.Log ("Error deleting downloaded config files: " + e.Message);
		}
	}
	
	public static IEnumerator Update () {
		Debug.Log ("Updating config files");

		string baseUrl = "http://abtest.example/";
		
		// One start time covers both downloads: if the manifest takes 7 seconds, the variation has
		// only 3 left.
		float startTime = Time.realtimeSinceStartup;

		// Download manifest
		WWW www = new WWW(baseUrl + "list.yaml");
		Func<bool> timeout = () => {
			return Time.realtimeSinceStartup - startTime > 10f;
		};
		Func<bool> error = () => {
			// Timeout is checked first, so a late request is reported as a timeout even if it also
			// failed.
			if (timeout()) {
				Debug.Log (www.url + " timeout");
				return true;
			}
			if (www.error != null) {
				Debug.Log (www.url + " error " + www.error);
				return true;
			}
			return false;
		};
		while (!www.isDone && !timeout()) {
			yield return TickerWait.ForUpdate(TickerPriority.First);
		}
		
		if (error ()) {
			yield break;
		}

		var yaml = YamlObject.load(www.text);
		var version = yaml.get(Build.BundleVersion);
		var variations = version.get("variations");

		// A variation is drawn only when none is saved, so later runs keep the same one.
		if (string.IsNullOrEmpty(RunnerSaveGame.LevelVariation)) {
			var random = version.get("random");
			if (random.Count == 0) {
				Debug.Log ("No random variations for version " + Build.BundleVersion);
				yield break;
			}

			// The upper bound is exclusive, so with 3 entries the index is 0, 1 or 2.
			var index = UnityEngine.Random.Range(0, random.Count);
			var variationName = random.get(index).s();
			Debug.Log ("Chose variation " + variationName);

			RunnerSaveGame.LevelVariation = variationName;
		}

		var variationUrl = variations.get(RunnerSaveGame.LevelVariation);
		if (!variationUrl.valid()) {
			Debug.Log ("No variation " + RunnerSaveGame.LevelVariation + " in version " + Build.BundleVersion);
			yield break;
		}
		
		// Download variation
		www = new WWW(baseUrl + variationUrl.s());
		while (!www.isDone && !timeout ()) {
			yield return TickerWait.ForUpdate(TickerPriority.First);
		}
		
		if (error ()) {
			yield break;
		}
		
		// Delete existing config downloads
		DeleteDownloaded();
		
		// Unpack downloaded zipfile
		FastZip fastZip = new FastZip(
													new FastZipEvents() {
														CompletedFile = delegate(object s, ScanEventArgs e) {
															Debug.Log("Config: completed file " + e.Name);
														},
														FileFailure = delegate(object s, ScanFailureEventArgs e) {
															Debug.Log("Config: file failure " + e.Exception);
														}
													}
												);
		// Always overwriting means no confirm callback is needed, and empty filters extract every
		// entry.
		fastZip.ExtractZip(new MemoryStream(www.bytes), ConfigPath, FastZip.Overwrite.Always, null, string.Empty, string.Empty, true, true);
	}
}
