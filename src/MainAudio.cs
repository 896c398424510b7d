using UnityEngine;

public class MainAudio : SingletonMonoBehaviour<MainAudio>
{
	/// <summary>
	/// Plays the clip of this name from Resources/Sounds through this object's AudioSource.
	/// </summary>
	public static void PlaySound(string name)
	{
		var source = Instance.GetComponent<AudioSource>();
		source.clip = Resources.Load<AudioClip>("Sounds/" + name);
		source.Play();
	}
}
