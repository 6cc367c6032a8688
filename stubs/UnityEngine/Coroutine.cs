// Stand-in for the engine's coroutine handle and yield instructions (run by EngineLoop).
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { Frame, Seconds, EndOfFrame, Fixed }
		internal readonly MonoBehaviour m_owner;
		internal readonly string m_method;
		internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal Wait m_wait;
		internal object m_waitFor;
		internal float m_resumeTime;
		internal int m_frame;
		internal bool m_done;
		internal Coroutine(MonoBehaviour owner, IEnumerator root, string method) { m_owner = owner; m_method = method; m_stack.Push(root); }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	// The coroutine runner waits while keepWaiting is true.
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	/// <summary>
	/// In this stub AsyncOperation derives from CustomYieldInstruction, so the coroutine runner
	/// polls it through keepWaiting. Unity's AsyncOperation derives from YieldInstruction instead.
	/// </summary>
	public class AsyncOperation : CustomYieldInstruction
	{
		internal bool m_isDone;
		public virtual bool isDone { get { return m_isDone; } }
		public override bool keepWaiting { get { return !isDone; } }
	}
}
