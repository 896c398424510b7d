using UnityEngine;

/// <summary>
/// A SceneStyle swaps OriginalRamp for NewRamp on every renderer whose material uses it.
/// </summary>
[System.Serializable]
public class RampSwap
{
	public Texture OriginalRamp;
	public Texture NewRamp;
}
