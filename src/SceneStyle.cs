/*
 * When enabled with a SceneRoot, swaps light ramp textures on renderers under that root, records
 * itself as the root's Current style, then loads Resources textures onto the listed renderers.
 * Ramp changes go through per-renderer MaterialPropertyBlocks, so shared material assets keep
 * their ramp.
 */
using UnityEngine;

[System.Serializable]
public class SetTexture
{
	public Renderer Renderer;
	public string TextureResource;
}

[ExecuteInEditMode]
public class SceneStyle : MonoBehaviour
{
	public SceneStyleRoot SceneRoot;
	public RampSwap[] RampSwaps;

	public SetTexture[] SetTextures;

	void OnEnable()
	{		
		if (SceneRoot == null)
			return;
			
		Apply(SceneRoot.gameObject);	
		SceneRoot.Current = this;
		
		if(SetTextures != null){
			foreach(var setTexture in SetTextures){
				var propMat = new MaterialPropertyBlock();
				setTexture.Renderer.GetPropertyBlock(propMat);
				var tex = Resources.Load<Texture2D>(setTexture.TextureResource);
				if(Application.isPlaying){
					// Accessing material creates a per-renderer material copy; outside play mode a
					// property block is used instead.
					setTexture.Renderer.material.mainTexture = tex;
				}else{
					propMat.AddTexture("_MainTex", tex);
				}
				setTexture.Renderer.SetPropertyBlock(propMat);
			}
		}
		Resources.UnloadUnusedAssets();
	}
	
	public void Apply(GameObject root)
	{
		foreach (var renderer in root.GetComponentsInChildren<Renderer>(true))
		{
			if (renderer.sharedMaterial == null || !renderer.sharedMaterial.HasProperty("_LightRamp"))
				continue;
				
			var propMat = new MaterialPropertyBlock();
			renderer.GetPropertyBlock(propMat);
			
			// Clearing drops earlier overrides, so a renderer with no matching swap reverts to its
			// shared material's ramp.
			propMat.Clear();
			
			if (RampSwaps != null)
			{
				for (int i=0; i < RampSwaps.Length; i++)
				{
					var curRamp = renderer.sharedMaterial.GetTexture("_LightRamp");
					if (curRamp == RampSwaps[i].OriginalRamp)
						propMat.AddTexture("_LightRamp", RampSwaps[i].NewRamp);
				}
			}
			renderer.SetPropertyBlock(propMat);
		}
	}
}
