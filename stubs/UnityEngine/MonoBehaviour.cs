// Stand-in for UnityEngine.MonoBehaviour (lifecycle state, coroutines, Invoke, print) and the yield
// instructions YieldInstruction, WaitForSeconds (scaled game time), WaitForEndOfFrame and Coroutine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done, endOfFrame;
		internal int minFrame;
		internal double until;
		internal Coroutine waitOn;
		internal AsyncOperation waitAsync;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, live; // live: OnEnable sent and not yet OnDisable
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static bool inEndOfFrame;

		internal sealed class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public double due;
			public float rate;
		}

		internal override void ResetClone(GameObject owner)
		{
			base.ResetClone(owner);
			awoken = started = live = false;
		}

		/// The object became active in the hierarchy (or the component was added to an active object).
		internal void Activate()
		{
			if (EngineHost.building)
				return;
			if (!awoken)
			{
				awoken = true;
				EngineHost.Send(this, "Awake");
			}
			Enable();
		}

		internal void Enable()
		{
			if (awoken && !live && enabled && !destroyed && gameObject.activeInHierarchy && !gameObject.IsAsset)
			{
				live = true;
				EngineHost.Send(this, "OnEnable");
			}
		}

		internal void Disable()
		{
			if (live)
			{
				live = false;
				EngineHost.Send(this, "OnDisable");
			}
		}

		/// The object left the hierarchy's active part: OnDisable, and its coroutines stop.
		internal void Deactivate()
		{
			Disable();
			StopAllCoroutines();
		}

		public static void print(object message) { Debug.Log(message); }

		// ---- coroutines ----

		public Coroutine StartCoroutine(IEnumerator routine) { return Begin(routine); }

		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			var m = EngineHost.FindMethod(GetType(), methodName, value != null);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return Begin(null);
			}
			return Begin(EngineHost.Call(this, m, value) as IEnumerator);
		}

		Coroutine Begin(IEnumerator routine)
		{
			var co = new Coroutine { owner = this };
			if (routine == null || !gameObject.activeInHierarchy)
			{
				if (routine != null)
					Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				// For an inactive object this returns a finished Coroutine, where Unity's
				// StartCoroutine returns null.
				co.done = true;
				return co;
			}
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		/// <summary>
		/// This stub has no StopCoroutine and only StopAllCoroutines, while Unity has both.
		/// </summary>
		public void StopAllCoroutines() { Stop(c => true); }

		void Stop(Func<Coroutine, bool> which)
		{
			foreach (var co in coroutines.Where(c => c.owner == this && !c.done && which(c)).ToList())
				Finish(co);
		}

		static void Finish(Coroutine co)
		{
			co.done = true;
			coroutines.Remove(co);
			foreach (var w in coroutines.Where(c => c.waitOn == co).ToList())
			{
				w.waitOn = null;
				Step(w);
			}
		}

		/// Runs the coroutine up to its next yield and records what it waits for.
		static void Step(Coroutine co)
		{
			co.endOfFrame = false;
			co.until = 0;
			co.waitAsync = null;
			while (!co.done)
			{
				if (co.owner.destroyed || co.stack.Count == 0)
				{
					Finish(co);
					return;
				}
				var e = co.stack.Peek();
				bool more;
				try
				{
					more = e.MoveNext();
				}
				catch (Exception ex)
				{
					EngineHost.LogException(ex);
					Finish(co);
					return;
				}
				if (!more)
				{
					co.stack.Pop();
					continue;
				}
				co.minFrame = Time.frameCount + 1;
				switch (e.Current)
				{
					case IEnumerator nested:
						co.stack.Push(nested);
						continue;
					case Coroutine other:
						if (other.done || other == co)
							continue;
						co.waitOn = other;
						return;
					case AsyncOperation op:
						if (op.isDone)
							continue;
						co.waitAsync = op;
						return;
					case WaitForEndOfFrame _:
						co.endOfFrame = true;
						co.minFrame = inEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
						return;
					case WaitForSeconds w:
						co.until = Time.gameTime + w.seconds - 1e-6;
						return;
					default:
						return;
				}
			}
		}

		/// Resumes the coroutines that are due: the "after Update" ones, or the WaitForEndOfFrame ones.
		internal static void RunCoroutines(bool endOfFrame)
		{
			inEndOfFrame = endOfFrame;
			foreach (var co in coroutines.ToList())
			{
				if (co.done || co.waitOn != null || co.endOfFrame != endOfFrame || Time.frameCount < co.minFrame)
					continue;
				if (co.waitAsync != null ? co.waitAsync.isDone : Time.gameTime >= co.until)
					Step(co);
			}
			inEndOfFrame = false;
		}

		// ---- Invoke ----

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0); }

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			// A repeatRate of 0 or less gives a single call here, which Invoke relies on, while
			// Unity's InvokeRepeating throws for a zero or near-zero rate.
			invokes.Add(new Invocation { owner = this, method = methodName, due = Time.gameTime + time - 1e-6, rate = repeatRate });
		}

		public void CancelInvoke() { invokes.RemoveAll(i => i.owner == this); }
		public void CancelInvoke(string methodName) { invokes.RemoveAll(i => i.owner == this && i.method == methodName); }

		internal static void RunInvokes()
		{
			foreach (var inv in invokes.ToList())
			{
				if (inv.owner.destroyed)
					invokes.Remove(inv);
				else if (inv.due <= Time.gameTime && invokes.Contains(inv))
				{
					if (inv.rate > 0)
						inv.due += inv.rate;
					else
						invokes.Remove(inv);
					if (!EngineHost.Send(inv.owner, inv.method))
						Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
				}
			}
		}
	}
}
