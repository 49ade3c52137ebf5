// Stands in for the Unity engine's player loop, which is not on these machines: the host names how
// each scene is built, sets this frame's keys and touches, and steps frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Builds the named scene's objects, as the host says.
		/// </summary>
		public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		public static readonly List<GameObject> objects = new List<GameObject>();
		public static readonly List<KeyCode> keysDown = new List<KeyCode>();
		public static readonly List<KeyCode> keysUp = new List<KeyCode>();
		public static readonly List<Touch> touches = new List<Touch>();

		internal static readonly List<GameObject> toDestroy = new List<GameObject>();
		internal static string levelToLoad;

		private class Pending
		{
			public MonoBehaviour owner;
			public IEnumerator routine;
			public string method;
			public int frame;
			public float time;
		}

		private static readonly List<Pending> pending = new List<Pending>();
		private static readonly Dictionary<(Type, string), List<MethodInfo>> methods = new Dictionary<(Type, string), List<MethodInfo>>();
		private static int frame;

		public static GameObject Find(string name) => objects.Find(o => o.name == name);

		/// <summary>
		/// Takes the object and its children out of the scene, to be instantiated later.
		/// </summary>
		public static GameObject Prefab(GameObject gameObject)
		{
			Remove(gameObject, false);
			return gameObject;
		}

		public static void LoadLevel(string name)
		{
			if (!scenes.TryGetValue(name, out var build))
			{
				Debug.Log("Scene '" + name + "' is not known.");
				return;
			}
			foreach (var o in objects)
				o.destroyed = true;
			objects.Clear();
			pending.Clear();
			Application.loadedLevelName = name;
			Time.timeSinceLevelLoad = 0f;
			build();
		}

		/// <summary>
		/// One frame: Awake on new components, Start, Update, coroutines and invokes, then destroys and a
		/// pending scene load.
		/// </summary>
		public static void Step(float seconds)
		{
			frame++;
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.timeSinceLevelLoad += Time.deltaTime;
			foreach (var script in Live())
				if (!script.awoken)
				{
					script.awoken = true;
					Call(script, "Awake");
				}
			foreach (var script in Live())
				if (script.awoken && !script.started)
				{
					script.started = true;
					Run(script, Call(script, "Start") as IEnumerator);
				}
			foreach (var script in Live())
				if (script.started)
					Call(script, "Update");
			foreach (var p in pending.ToArray())
			{
				if (!pending.Contains(p) || p.frame > frame || p.time > Time.time)
					continue;
				pending.Remove(p);
				if (!p.owner)
					continue;
				if (p.method != null)
					Call(p.owner, p.method);
				else
					Resume(p);
			}
			foreach (var o in toDestroy)
			{
				o.transform.Reparent(null);
				Remove(o, true);
			}
			toDestroy.Clear();
			keysDown.Clear();
			keysUp.Clear();
			touches.Clear();
			var level = levelToLoad;
			levelToLoad = null;
			if (level != null)
				LoadLevel(level);
		}

		private static IEnumerable<MonoBehaviour> Live()
		{
			foreach (var o in objects.ToArray())
				foreach (var script in o.GetComponents<MonoBehaviour>())
					if (o.activeInHierarchy && !o.destroyed)
						yield return script;
		}

		private static void Remove(GameObject gameObject, bool destroy)
		{
			objects.Remove(gameObject);
			gameObject.destroyed |= destroy;
			foreach (Transform child in gameObject.transform)
				Remove(child.gameObject, destroy);
		}

		internal static void Schedule(MonoBehaviour owner, string method, float delay)
		{
			pending.Add(new Pending { owner = owner, method = method, frame = frame + 1, time = Time.time + delay });
		}

		internal static void Cancel(MonoBehaviour owner, string method)
		{
			pending.RemoveAll(p => p.owner == owner && p.method == method);
		}

		internal static void Run(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine != null)
				Resume(new Pending { owner = owner, routine = routine });
		}

		/// <summary>
		/// Runs the routine to its next yield: null waits a frame, WaitForSeconds scaled seconds.
		/// </summary>
		private static void Resume(Pending p)
		{
			try
			{
				if (!p.routine.MoveNext())
					return;
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				return;
			}
			p.frame = frame + 1;
			p.time = p.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
			pending.Add(p);
		}

		/// <summary>
		/// Calls the target's method of that name, public or not, that takes the arguments; returns what
		/// it returns, or null where there is none.
		/// </summary>
		internal static object Call(object target, string name, params object[] args)
		{
			var key = (target.GetType(), name);
			if (!methods.TryGetValue(key, out var found))
			{
				found = new List<MethodInfo>();
				for (var type = key.Item1; type != null; type = type.BaseType)
					foreach (var method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (method.Name == name)
							found.Add(method);
				methods[key] = found;
			}
			foreach (var method in found)
			{
				var parameters = method.GetParameters();
				if (parameters.Length != args.Length || (args.Length == 1 && !parameters[0].ParameterType.IsInstanceOfType(args[0])))
					continue;
				try
				{
					return method.Invoke(target, args);
				}
				catch (TargetInvocationException e)
				{
					Debug.LogException(e.InnerException);
					return null;
				}
			}
			return null;
		}
	}
}
