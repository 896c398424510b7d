using UnityEngine;
using I2.Loc;

public class StatueMeshes : ScriptableObject
{
	const string assetName = "StatueMeshes";
	const string path = "Assets/Meshes/Statues/Resources";

	static StatueMeshes instance;
	
	[System.Serializable]
	public class Statue
	{
		public string Resource;
		public string[] PartNames;
		public float Scale = 1f;
	}

	public Statue[] Statues = new Statue[0];

	public static StatueMeshes Instance
	{
		get
		{
			if(instance == null)
			{
				instance = Resources.Load(assetName) as StatueMeshes;
				if(instance == null)
				{
					instance = StatueMeshes.CreateInstance<StatueMeshes>();
				}
			}
			return instance;
		}
	}

	public void LocalizePartNames()
	{
		for(int s = 0; s < Statues.Length; s++)
		{
			var statue = Statues[s];
			for(int p = 0; p < statue.PartNames.Length; p++)
			{
				statue.PartNames[p] = LocalizationManager.GetTermTranslation("Statue" + (s + 1) + "Part" + (p + 1));
			}
		}
	}
	
	#if UNITY_EDITOR
	public static void Create()
	{
		StatueMeshes asset = StatueMeshes.CreateInstance<StatueMeshes>();

		string assetPath = System.IO.Path.Combine(path, assetName + ".asset");

		UnityEditor.AssetDatabase.CreateAsset(asset, assetPath);
		UnityEditor.AssetDatabase.SaveAssets();

		UnityEditor.EditorUtility.FocusProjectWindow();
	}
	
	[UnityEditor.MenuItem("Assets/Create/Statue Meshes")]
	public static void CreatePrefabs()
	{
		var meshes = StatueMeshes.Instance;
		
		System.Array.Resize(ref meshes.Statues, 10);
		for(int i = 0; i < meshes.Statues.Length; i++)
		{
			var newStatue = new Statue();
			int numParts = 5;
			newStatue.Resource = "Statues/Statue" + (i + 1);
			newStatue.PartNames = new string[numParts];
			for(int p = 0; p < numParts; p++)
			{
				newStatue.PartNames[p] = "part" + (p + 1);
			}
			meshes.Statues[i] = newStatue;
		}
		
		var go = new GameObject("StatuePrefabsRoot");
		for(int i = 0; i < meshes.Statues.Length; i++)
		{
			var statue = meshes.Statues[i];
			for(int p = 0; p < statue.PartNames.Length; p++)
			{
				var partGo = new GameObject(statue.PartNames[p]);
				var mf = partGo.AddComponent<MeshFilter>();
				mf.mesh = Resources.Load(statue.Resource, typeof(Mesh)) as Mesh;
				var mr = partGo.AddComponent<MeshRenderer>();
				mr.sharedMaterial = Resources.Load("Materials/Trails/TrailStatue") as Material;
				partGo.transform.parent = go.transform;
			}
		}
		
		int prefabCount = 0;
		for(int i = 0; i < meshes.Statues.Length; i++)
		{
			var statue = meshes.Statues[i];
			for(int p = 0; p < statue.PartNames.Length; p++)
			{
				var part = go.transform.GetChild(prefabCount);
				UnityEditor.EditorUtility.DisplayCancelableProgressBar("Prefabs", part.name, prefabCount / (float)go.transform.childCount);
				UnityEditor.PrefabUtility.CreatePrefab("Assets/Resources/Prefabs/StatuePrefabs/Statue" + (i + 1) + "_" + part.name + ".prefab", part.gameObject);
				prefabCount++;
			}
		}
		UnityEditor.EditorUtility.ClearProgressBar();
		
		DestroyImmediate(go);
		
		UnityEditor.EditorUtility.SetDirty(meshes);
	}
	#endif
}
