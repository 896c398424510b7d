/*
 * Tests Ticker scheduling: order of ticks within a frame, nested coroutines, and waiting on a
 * coroutine that is already running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TickerTests : EngineTest
{
	readonly List<string> log = new List<string>();

	/// <summary>
	/// Logs around a single wait, so the log shows when each coroutine starts and resumes.
	/// </summary>
	IEnumerator Waits(string name, TickerWait wait)
	{
		log.Add(name + " start");
		yield return wait;
		log.Add(name + " end");
	}

	[Fact]
	public void UpdateTicksRunInPriorityOrderBeforeTheRenderTick()
	{
		Ticker.Run(Waits("render", TickerWait.ForRenderUpdate()));
		Ticker.Run(Waits("last", TickerWait.ForUpdate(TickerPriority.Last)));
		Ticker.Run(Waits("first", TickerWait.ForUpdate(TickerPriority.First)));
		// Run already logs each start, so the log is cleared to keep only the ends.
		log.Clear();

		Frame.Step();

		// Priority, not start order, sets the order: First, then Last, then the render tick.
		Assert.Equal(new[] { "first end", "last end", "render end" }, log);
	}

	[Fact]
	public void NestedCoroutineRunsAtOnceAndResumesItsParentWhenItEnds()
	{
		var routine = Ticker.Run(Waits("parent", TickerWait.ForCoroutine(Waits("child", TickerWait.ForUpdate(TickerPriority.First)))));

		// The child starts inside the parent's Run, before any frame.
		Assert.Equal(new[] { "parent start", "child start" }, log);
		Frame.Step();
		// Within one step the child ends and its parent resumes at once.
		Assert.Equal(new[] { "parent start", "child start", "child end", "parent end" }, log);
		Assert.True(routine.Done);
	}

	[Fact]
	public void WaitingOnAStartedCoroutineDoesNotRunItTwice()
	{
		var child = Ticker.Run(Waits("child", TickerWait.ForRenderUpdate()));
		// The parent waits on the running child without starting it again.
		var parent = Ticker.Run(Waits("parent", TickerWait.ForCoroutine(child)));

		Frame.Step();

		// Both end in the same frame once the child's render tick comes.
		Assert.Equal(new[] { "child start", "parent start", "child end", "parent end" }, log);
		Assert.True(parent.Done);
	}
}
