using System;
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
}
