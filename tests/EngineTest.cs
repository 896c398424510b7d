using System;
using System.Collections;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

// The engine stand-in and the singletons are static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on an empty scene with empty player prefs, at play time.</summary>
public class EngineTest : IDisposable
{
	public void Dispose()
	{
		foreach (var go in UnityEngine.Object.FindObjectsOfType<GameObject>())
			if (go.transform.parent == null)
				UnityEngine.Object.DestroyImmediate(go);
		PlayerPrefs.DeleteAll();
		Application.isPlaying = true;
	}

	protected static T Add<T>(string name, GameObject parent = null) where T : Component, new()
	{
		var go = new GameObject(name);
		go.transform.parent = parent?.transform;
		return go.AddComponent<T>();
	}

	protected static void WriteResource(string path, string text)
	{
		path = Path.Combine(AppContext.BaseDirectory, "Resources", path);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, text);
	}

	/// <summary>Steps frames until the coroutine ends, giving the network time between them.</summary>
	protected static void RunToEnd(IEnumerator routine)
	{
		var coroutine = Ticker.Run(routine);
		for (int i = 0; i < 1000 && !coroutine.Done; i++)
		{
			Frame.Step();
			Thread.Sleep(5);
		}
		Assert.True(coroutine.Done);
	}
}
