// Part of the stand-in for the Unity engine: yield instructions (Coroutine, WaitForSeconds, AsyncOperation) that coroutines wait on.
using System;
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction
	{
		internal virtual bool keepWaiting { get { return false; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		readonly IEnumerator routine;
		object waitingFor;
		int lastFrame = -1;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}

		internal override bool keepWaiting { get { return !done; } }

		// Runs to the next yield, at most once a frame, once what it waits on is over.
		internal void Step()
		{
			YieldInstruction wait = waitingFor as YieldInstruction;
			WWW www = waitingFor as WWW;
			if (done || lastFrame == Time.frameCount || wait != null && wait.keepWaiting || www != null && !www.isDone)
			{
				return;
			}
			lastFrame = Time.frameCount;
			try
			{
				done = !routine.MoveNext();
				waitingFor = done ? null : routine.Current;
			}
			catch (Exception e)
			{
				done = true;
				Debug.LogException(e);
			}
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		readonly double until;

		public WaitForSeconds(float seconds)
		{
			until = Time.now + seconds;
		}

		internal override bool keepWaiting { get { return Time.now + 1e-6 < until; } }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool done;

		public bool isDone { get { return done; } }

		internal override bool keepWaiting { get { return !done; } }
	}
}
