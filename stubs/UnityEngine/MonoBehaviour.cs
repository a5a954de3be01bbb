// Plain stand-in of the Unity engine (Unity is not rebuilt): MonoBehaviour with its messages,
// coroutines and invokes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }
	public class Coroutine : YieldInstruction
	{
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal MonoBehaviour owner;
		internal object waiting;
		internal bool done;
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		/// <summary>
		/// The progress here is fixed at 0.9 until isDone, unlike Unity, which reports the real
		/// loading progress as it goes.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0.9f; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal readonly List<Invocation> invokes = new List<Invocation>();
		internal class Invocation { public string method; public float time; public float rate; }

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var co = new Coroutine { owner = this };
			co.stack.Push(routine);
			Scene.coroutines.Add(co);
			Scene.Step(co);
			return co;
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			invokes.Add(new Invocation { method = methodName, time = Time.time + time, rate = repeatRate });
		}
		public void CancelInvoke() { invokes.Clear(); }
	}
}
