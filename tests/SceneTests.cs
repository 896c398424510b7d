/*
 * Tests scene components: a random child picker, shared random animation times, and scene styling
 * of ramps and textures.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SceneTests : EngineTest
{
	[Fact]
	public void RandomShowActivatesTheChildTheRandomPicks()
	{
		var show = Add<RandomShow>("Show");
		for (int i = 0; i < 3; i++)
			new GameObject("Child" + i).transform.parent = show.transform;

		// Seed 7 is replayed below, so the test expects the component's first draw from the Random
		// to be Next(0, 3) over the three children.
		show.EnterAsInstance(new System.Random(7));

		int picked = new System.Random(7).Next(0, 3);
		// Exactly one child, the picked one, may be active.
		Assert.Equal(new[] { picked }, Enumerable.Range(0, 3).Where(i => show.transform.GetChild(i).gameObject.activeSelf));
	}

	[Fact]
	public void RandomizeAnimationTimeGivesAllStatesOneTimeOnStartAndReEnable()
	{
		var animation = Add<Animation>("Runner");
		animation.AddClip(new AnimationClip(), "Run");
		animation.AddClip(new AnimationClip(), "Jump");
		animation.gameObject.AddComponent<RandomizeAnimationTime>();

		// The first frame runs Start, which must give every state one shared time below 0.5.
		Frame.Step();
		AssertOneTimeUnderHalf(animation);
		// Moving one state to 0.9 makes a stale time after re-enabling fail the single-time check.
		animation["Run"].normalizedTime = 0.9f;
		animation.gameObject.SetActive(false);
		animation.gameObject.SetActive(true);
		AssertOneTimeUnderHalf(animation);
	}

	static void AssertOneTimeUnderHalf(Animation animation)
	{
		// Distinct leaves a single value only when all states share one normalized time.
		var times = animation.Cast<AnimationState>().Select(s => s.normalizedTime).Distinct().ToList();
		Assert.Single(times);
		Assert.InRange(times[0], 0f, 0.4999f);
	}

	[Fact]
	public void SceneStyleSwapsMatchingRampsAndSetsTextures()
	{
		var cold = new Texture2D(4, 1);
		var warm = new Texture2D(4, 1);
		var scene = new GameObject("Scene");
		// The scene stays inactive while it is wired, so the style takes effect only when it is
		// enabled after all fields are set.
		scene.SetActive(false);
		var root = scene.AddComponent<SceneStyleRoot>();
		var matching = Add<MeshRenderer>("Rock", scene);
		var other = Add<MeshRenderer>("Tree", scene);
		foreach (var renderer in new[] { matching, other })
			renderer.sharedMaterial = new Material();
		matching.sharedMaterial.SetTexture("_LightRamp", cold);
		other.sharedMaterial.SetTexture("_LightRamp", new Texture2D(4, 1));
		// The original shared material is kept to check later that setting the texture left it
		// untouched.
		var shared = other.sharedMaterial;
		var style = scene.AddComponent<SceneStyle>();
		style.SceneRoot = root;
		style.RampSwaps = new[] { new RampSwap { OriginalRamp = cold, NewRamp = warm } };
		// An empty file is enough, since the test only reads the texture's name, taken from the
		// resource path.
		WriteResource("Textures/Bark.png", "");
		style.SetTextures = new[] { new SetTexture { Renderer = other, TextureResource = "Textures/Bark" } };

		scene.SetActive(true);

		Assert.Same(warm, Block(matching).GetTexture("_LightRamp"));
		// Tree's ramp is not the swapped one, so its property block stays empty.
		Assert.True(Block(other).isEmpty);
		Assert.Same(style, root.Current);
		// In play mode the texture goes on the renderer's own material instance, while the shared
		// material keeps no main texture.
		Assert.Equal("Bark", other.material.mainTexture.name);
		Assert.Null(shared.mainTexture);

		// Outside play mode the texture is expected in the property block instead.
		Application.isPlaying = false;
		scene.SetActive(false);
		scene.SetActive(true);
		Assert.Equal("Bark", Block(other).GetTexture("_MainTex").name);
	}

	/// <summary>
	/// Copies the renderer's current property block into a new block for inspection.
	/// </summary>
	static MaterialPropertyBlock Block(Renderer renderer)
	{
		var block = new MaterialPropertyBlock();
		renderer.GetPropertyBlock(block);
		return block;
	}
}
