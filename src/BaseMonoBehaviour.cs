using System.Collections;
using UnityEngine;

public class BaseMonoBehaviour : MonoBehaviour
{
	protected virtual void Start()
	{
	}

	protected virtual void OnDestroy()
	{
	}

	/// <summary>
	/// Runs the coroutine on the ticker at once, up to its first wait.
	/// </summary>
	public TickerCoroutine RunCoroutine(IEnumerator routine)
	{
		return Ticker.Run(routine);
	}
}

/// <summary>
/// Instance is the component last woken, until it is destroyed.
/// </summary>
public class SingletonMonoBehaviour<T> : BaseMonoBehaviour where T : SingletonMonoBehaviour<T>
{
	public static T Instance { get; private set; }

	protected virtual void Awake()
	{
		Instance = (T)this;
	}

	protected override void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}
}
