using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The update ticks of a frame, run in this order.
/// </summary>
public enum TickerPriority
{
	First,
	Normal,
	Last,
}

/// <summary>
/// What a ticker coroutine yields to say when it goes on.
/// </summary>
public class TickerWait
{
	internal int tick;
	internal IEnumerator nested;
	internal TickerCoroutine started;

	/// <summary>
	/// At the next frame's update tick of this priority.
	/// </summary>
	public static TickerWait ForUpdate(TickerPriority priority)
	{
		return new TickerWait { tick = (int)priority };
	}

	/// <summary>
	/// At the next render tick, which comes after a frame's update ticks.
	/// </summary>
	public static TickerWait ForRenderUpdate()
	{
		return new TickerWait { tick = Ticker.RenderTick };
	}

	/// <summary>
	/// Runs the coroutine at once, nested, and goes on when it ends.
	/// </summary>
	public static TickerWait ForCoroutine(IEnumerator coroutine)
	{
		return new TickerWait { nested = coroutine };
	}

	/// <summary>
	/// Goes on when a coroutine already started by RunCoroutine ends.
	/// </summary>
	public static TickerWait ForCoroutine(TickerCoroutine coroutine)
	{
		return new TickerWait { started = coroutine };
	}
}

/// <summary>
/// A coroutine running on the ticker: its nested enumerators, innermost on top.
/// </summary>
public class TickerCoroutine
{
	internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
	internal readonly List<TickerCoroutine> waiting = new List<TickerCoroutine>();

	public bool Done { get; private set; }

	internal void Step()
	{
		while (stack.Count > 0)
		{
			var top = stack.Peek();
			if (!top.MoveNext())
			{
				stack.Pop();
				continue;
			}
			var wait = (TickerWait)top.Current;
			if (wait.nested != null)
			{
				stack.Push(wait.nested);
			}
			else if (wait.started != null)
			{
				if (!wait.started.Done)
				{
					wait.started.waiting.Add(this);
					return;
				}
			}
			else
			{
				Ticker.queues[wait.tick].Add(this);
				return;
			}
		}
		Done = true;
		waiting.ForEach(c => c.Step());
	}
}

/// <summary>
/// Runs the ticks from the engine's frame: the update ticks in Update, the render tick in LateUpdate.
/// Made on first use; destroying it drops the coroutines it holds.
/// </summary>
public class Ticker : MonoBehaviour
{
	internal static readonly int RenderTick = System.Enum.GetValues(typeof(TickerPriority)).Length;
	internal static readonly List<TickerCoroutine>[] queues = Enumerable.Range(0, RenderTick + 1).Select(i => new List<TickerCoroutine>()).ToArray();
	static Ticker instance;

	public static TickerCoroutine Run(IEnumerator routine)
	{
		if (instance == null)
			instance = new GameObject("Ticker").AddComponent<Ticker>();
		var coroutine = new TickerCoroutine();
		coroutine.stack.Push(routine);
		coroutine.Step();
		return coroutine;
	}

	void Update()
	{
		for (int i = 0; i < RenderTick; i++)
			Tick(i);
	}

	void LateUpdate()
	{
		Tick(RenderTick);
	}

	void OnDestroy()
	{
		instance = null;
		foreach (var queue in queues)
			queue.Clear();
	}

	static void Tick(int tick)
	{
		var due = queues[tick];
		queues[tick] = new List<TickerCoroutine>();
		due.ForEach(c => c.Step());
	}
}
