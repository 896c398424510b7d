// Stand-in for the Unity editor (UnityEditor): only the members the editor scripts call. What it
// saves is written as a JSON file at the path given, under the current folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityEditor
{
	[AttributeUsage(AttributeTargets.Method)]
	public class MenuItem : Attribute
	{
		public readonly string itemName;
		public MenuItem(string itemName) { this.itemName = itemName; }
	}

	public static class EditorApplication
	{
		/// <summary>Runs the static method, in an assembly built on the editor, that carries this menu path; false when none does.</summary>
		public static bool ExecuteMenuItem(string menuItemPath)
		{
			var editor = typeof(MenuItem).Assembly.GetName().Name;
			var method = AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetReferencedAssemblies().Any(r => r.Name == editor)).SelectMany(a => a.GetTypes()).SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				.FirstOrDefault(m => m.GetCustomAttribute<MenuItem>()?.itemName == menuItemPath);
			method?.Invoke(null, null);
			return method != null;
		}
	}

	public static class AssetDatabase
	{
		static readonly Dictionary<Object, string> paths = new Dictionary<Object, string>();

		public static void CreateAsset(Object asset, string path)
		{
			paths[asset] = path;
			Write(path, asset);
		}

		public static void SaveAssets()
		{
			foreach (var asset in EditorUtility.dirty.Where(paths.ContainsKey))
				Write(paths[asset], asset);
			EditorUtility.dirty.Clear();
		}

		internal static void Write(string path, object value)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
			File.WriteAllText(path, JsonSerializer.Serialize(value, value.GetType(), new JsonSerializerOptions { IncludeFields = true, WriteIndented = true }));
		}
	}

	public static class EditorUtility
	{
		internal static readonly HashSet<Object> dirty = new HashSet<Object>();
		public static void SetDirty(Object target) { dirty.Add(target); }
		public static void FocusProjectWindow() { }
		public static void ClearProgressBar() { }

		public static bool DisplayCancelableProgressBar(string title, string info, float progress)
		{
			Console.WriteLine(title + ": " + info + " " + progress.ToString("P0"));
			return false;
		}
	}

	public static class PrefabUtility
	{
		/// <summary>Writes the object's name and its components' types.</summary>
		public static GameObject CreatePrefab(string path, GameObject go)
		{
			AssetDatabase.Write(path, new { go.name, components = go.GetComponentsInChildren<Component>(true).Select(c => c.GetType().Name) });
			return go;
		}
	}
}
