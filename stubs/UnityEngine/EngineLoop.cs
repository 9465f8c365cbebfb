// Stand-in only: the engine's player loop and scene. The host and the tests call Frame; nothing in
// the engine's own API has it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		static readonly List<GameObject> roots = new List<GameObject>();
		static readonly List<Behaviour> behaviours = new List<Behaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<Tuple<Type, string>, MethodInfo> messages = new Dictionary<Tuple<Type, string>, MethodInfo>();

		/// <summary>
		/// Builds the layout at a Resources path as the scene's root objects and wakes them.
		/// </summary>
		public static void LoadScene(string path)
		{
			foreach (GameObject root in Resources.BuildScene(path))
			{
				AddRoot(root);
				Refresh(root);
			}
		}

		/// <summary>
		/// Destroys every object and resets time and input, so that a test starts from nothing.
		/// </summary>
		public static void Reset()
		{
			foreach (GameObject root in roots.ToArray())
			{
				DestroyNow(root);
			}
			roots.Clear();
			behaviours.Clear();
			coroutines.Clear();
			pendingDestroy.Clear();
			Physics.Reset();
			Application.isQuitRequested = false;
			Time.Reset();
			Input.Reset();
		}

		/// <summary>
		/// One frame: pending Starts, Update, coroutines, LateUpdate, end-of-frame waits, then the
		/// objects destroyed during the frame are removed.
		/// </summary>
		public static void Frame(float deltaTime)
		{
			Time.Advance(deltaTime);
			RunStarts();
			foreach (Behaviour b in behaviours.ToArray())
			{
				if (b.enableCalled && !b.destroyed)
				{
					Send(b, "Update");
				}
			}
			StepCoroutines(false);
			foreach (Behaviour b in behaviours.ToArray())
			{
				if (b.enableCalled && !b.destroyed)
				{
					Send(b, "LateUpdate");
				}
			}
			Physics.StepTriggers();
			// In this stub, end-of-frame coroutines resume before the objects whose destroy time
			// is due are removed, so they can still reach them. In Unity, destruction happens
			// before rendering and WaitForEndOfFrame resumes after it.
			StepCoroutines(true);
			FlushDestroy();
			Input.EndFrame();
		}

		public static IEnumerable<GameObject> Roots()
		{
			return roots.ToArray();
		}

		internal static void AddRoot(GameObject go)
		{
			if (!go.isSceneRoot)
			{
				go.isSceneRoot = true;
				roots.Add(go);
			}
		}

		internal static void RemoveRoot(GameObject go)
		{
			if (go.isSceneRoot)
			{
				go.isSceneRoot = false;
				roots.Remove(go);
			}
		}

		/// <summary>
		/// Brings the behaviours of a hierarchy in line with its active and enabled state: Awake
		/// once when first active in the scene, OnEnable and OnDisable on each change.
		/// </summary>
		internal static void Refresh(GameObject go)
		{
			if (go.destroyed)
			{
				return;
			}
			bool live = go.inScene && go.activeInHierarchy;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is Behaviour b) || b.destroyed)
				{
					continue;
				}
				if (live && !b.awoken)
				{
					b.awoken = true;
					behaviours.Add(b);
					Send(b, "Awake");
				}
				bool enable = live && b.enabled && !b.destroyed;
				if (enable && !b.enableCalled)
				{
					b.enableCalled = true;
					Send(b, "OnEnable");
				}
				else if (!enable && b.enableCalled)
				{
					b.enableCalled = false;
					Send(b, "OnDisable");
				}
			}
			if (!live)
			{
				foreach (Coroutine c in coroutines)
				{
					if (c.owner.gameObject == go)
					{
						c.done = true;
					}
				}
			}
			foreach (Transform child in go.transform)
			{
				Refresh(child.gameObject);
			}
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
			{
				return;
			}
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform)
				{
					DestroyNow(child.gameObject);
				}
				foreach (Component c in go.components.ToArray())
				{
					DestroyComponent(c);
				}
				go.transform.Attach(null);
				RemoveRoot(go);
			}
			else if (obj is Component c)
			{
				DestroyComponent(c);
				c.owner.components.Remove(c);
			}
			obj.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c is Behaviour b)
			{
				if (b.enableCalled)
				{
					b.enableCalled = false;
					Send(b, "OnDisable");
				}
				if (b.awoken)
				{
					Send(b, "OnDestroy");
				}
				behaviours.Remove(b);
				foreach (Coroutine routine in coroutines)
				{
					if (routine.owner == b)
					{
						routine.done = true;
					}
				}
			}
			c.destroyed = true;
		}

		static void FlushDestroy()
		{
			KeyValuePair<Object, float>[] due = pendingDestroy.FindAll(p => p.Value <= Time.time).ToArray();
			pendingDestroy.RemoveAll(p => p.Value <= Time.time);
			foreach (KeyValuePair<Object, float> pair in due)
			{
				DestroyNow(pair.Key);
			}
		}

		static void RunStarts()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (Behaviour b in behaviours.ToArray())
				{
					if (b.enableCalled && !b.started && !b.destroyed)
					{
						b.started = true;
						any = true;
						Send(b, "Start");
					}
				}
			}
		}

		/// <summary>
		/// Calls a message by reflection, as the engine does, with the argument when the method
		/// takes one. A message that returns an IEnumerator runs as a coroutine; an exception is
		/// logged and the loop goes on.
		/// </summary>
		public static void Send(Component target, string message, object argument = null)
		{
			Type type = target.GetType();
			Tuple<Type, string> key = Tuple.Create(type, message);
			if (!messages.TryGetValue(key, out MethodInfo method))
			{
				for (Type t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name == message && m.GetParameters().Length <= 1)
						{
							method = m;
						}
					}
				}
				messages[key] = method;
			}
			if (method == null)
			{
				return;
			}
			try
			{
				object result = method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { argument });
				if (result is IEnumerator routine && target is MonoBehaviour mb)
				{
					StartCoroutine(mb, routine);
				}
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			c.stack.Push(routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine c in coroutines)
			{
				if (c.owner == owner && (routine == null || c.routine == routine))
				{
					c.done = true;
				}
			}
		}

		static void Advance(Coroutine c)
		{
			while (c.stack.Count > 0 && !c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					c.done = true;
					return;
				}
				if (!more)
				{
					c.stack.Pop();
					continue;
				}
				if (top.Current is IEnumerator nested)
				{
					c.stack.Push(nested);
					continue;
				}
				c.waitingOn = top.Current;
				c.yieldFrame = Time.frameCount;
				c.yieldTime = Time.time;
				return;
			}
			c.done = true;
		}

		static void StepCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done || c.owner.destroyed || (c.waitingOn is WaitForEndOfFrame) != endOfFrame)
				{
					continue;
				}
				if (!endOfFrame && (c.yieldFrame >= Time.frameCount || !Ready(c)))
				{
					continue;
				}
				Advance(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		static bool Ready(Coroutine c)
		{
			if (c.waitingOn is WaitForSeconds wait)
			{
				return Time.time >= c.yieldTime + wait.seconds;
			}
			if (c.waitingOn is Coroutine other)
			{
				return other.done;
			}
			if (c.waitingOn is AsyncOperation operation)
			{
				return operation.isDone;
			}
			return true;
		}
	}
}
