// Engine stand-in (plain). Not a Unity API: the clock, the frame loop and the scene registry that the
// player and the tests drive, doing the engine's part (messages by name, coroutines, Invoke, Destroy at
// the end of the frame, scene loads through registered builders, prefabs for Resources.Load).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		static readonly List<GameObject> scene = new List<GameObject>();
		static readonly List<Behaviour> startQueue = new List<Behaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
		static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
		static string pendingScene;
		static AsyncOperation pendingOperation;

		class InvokeEntry { public MonoBehaviour owner; public string method; public float at, repeat; }

		/// <summary>The length of one frame of Run().</summary>
		public static float FrameTime = 1f / 30f;
		/// <summary>The scene loaded last.</summary>
		public static string CurrentScene { get; private set; } = "";
		/// <summary>Raised after a scene has loaded (its builder has run).</summary>
		public static event Action<string> SceneLoaded;
		/// <summary>Exceptions thrown by scripts' messages and coroutines; the engine logs them and goes on.</summary>
		public static readonly List<Exception> Errors = new List<Exception>();
		internal static int frame;
		internal static float time, realtime, deltaTime, unscaledDeltaTime;
		/// <summary>The machine's time when the clock last stood at 0 (the start or the last Reset).</summary>
		internal static DateTime clockStart = DateTime.Now;
		static bool inFrame;

		/// <summary>The scene names in build order, for loads by index.</summary>
		public static readonly List<string> BuildScenes = new List<string>();
		public static void RegisterScene(string sceneName, Action builder) { sceneBuilders[sceneName] = builder; }
		public static void RegisterPrefab(string path, Object asset) { prefabs[path] = asset; }
		/// <summary>A GameObject that is an asset (a prefab): outside the scene, sent no messages; clone it with Instantiate.</summary>
		public static GameObject NewPrefab(string prefabName) { return GameObject.NewAsset(prefabName); }

		/// <summary>Keeps PlayerPrefs in the file between starts, as a device does: loads it now, writes it at PlayerPrefs.Save.</summary>
		public static void KeepPrefsIn(string path) { PlayerPrefs.Load(path); }

		/// <summary>Destroys every object as quitting does (OnDisable, OnDestroy) and clears the clock, the registries, the input and PlayerPrefs.</summary>
		public static void Reset()
		{
			foreach (GameObject go in scene.ToArray()) if (go.transform.parent == null) DestroyNow(go);
			foreach (GameObject go in scene.ToArray()) MarkDestroyed(go);
			scene.Clear(); startQueue.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
			sceneBuilders.Clear(); BuildScenes.Clear(); prefabs.Clear(); Errors.Clear();
			pendingScene = null; pendingOperation = null; CurrentScene = "";
			frame = 0; time = realtime = deltaTime = 0f; Time.timeScale = 1f;
			clockStart = DateTime.Now;
			SceneLoaded = null;
			PlayerPrefs.file = null;
			PlayerPrefs.DeleteAll();
			Input.Reset();
		}

		/// <summary>Runs frames of FrameTime until the clock has advanced by the given seconds.</summary>
		public static void Run(float seconds)
		{
			float end = realtime + seconds - 0.0001f;
			do Tick(FrameTime); while (realtime < end);
		}

		/// <summary>One frame of the engine: Start, FixedUpdate, Update, Invoke, coroutines, LateUpdate, end of frame, Destroy, scene load.</summary>
		public static void Tick(float dt)
		{
			inFrame = true;
			try
			{
				frame++;
				unscaledDeltaTime = dt;
				deltaTime = dt * Time.timeScale;
				time += deltaTime;
				realtime += dt;
				WWW.WaitPending();
				RunStarts();
				Broadcast("FixedUpdate");
				Broadcast("Update");
				RunInvokes();
				RunCoroutines(false);
				RunStarts();
				Broadcast("LateUpdate");
				RunCoroutines(true);
				RunDestroys();
				Input.EndFrame();
			}
			finally { inFrame = false; }
			if (pendingScene != null) LoadPending();
		}

		internal static IEnumerable<GameObject> SceneObjects() { return scene.Where(g => !g.destroyed).ToArray(); }
		internal static void Register(GameObject go) { scene.Add(go); }

		// ---- messages ----

		static MethodInfo FindMethod(Type t, string methodName)
		{
			string key = t.FullName + ":" + methodName;
			MethodInfo m;
			if (methodCache.TryGetValue(key, out m)) return m;
			for (Type c = t; c != null && m == null && c != typeof(MonoBehaviour); c = c.BaseType)
				m = c.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == methodName && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			methodCache[key] = m;
			return m;
		}

		internal static bool HasMethod(MonoBehaviour target, string methodName) { return FindMethod(target.GetType(), methodName) != null; }

		/// <summary>Calls a method of the script by name, whatever its access, with the value when it takes one.</summary>
		internal static object CallMethod(MonoBehaviour target, string methodName, object value, bool rethrow)
		{
			MethodInfo m = FindMethod(target.GetType(), methodName);
			if (m == null) return null;
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 1 && value == null && ps[0].ParameterType.IsValueType) value = Activator.CreateInstance(ps[0].ParameterType);
			try { return m.Invoke(target, ps.Length == 1 ? new[] { value } : null); }
			catch (TargetInvocationException e) { Report(e.InnerException); if (rethrow) throw e.InnerException; return null; }
		}

		internal static bool SendMessage(MonoBehaviour target, string methodName, object value)
		{
			if (FindMethod(target.GetType(), methodName) == null) return false;
			object result = CallMethod(target, methodName, value, false);
			if (result is IEnumerator && target.gameObject.activeInHierarchy) StartCoroutine(target, (IEnumerator)result, methodName);
			return true;
		}

		static void Send(Behaviour b, string message)
		{
			var mb = b as MonoBehaviour;
			if (mb == null || FindMethod(mb.GetType(), message) == null) return;
			object result = CallMethod(mb, message, null, false);
			if (result is IEnumerator && !b.destroyed && b.gameObject.activeInHierarchy) StartCoroutine(mb, (IEnumerator)result, message);
		}

		/// <summary>Sends a message the engine sends (OnApplicationPause, OnMouseDown, ...) to every active script that has it.</summary>
		public static void Broadcast(string message, object value = null)
		{
			foreach (GameObject go in SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
				{
					var mb = c as MonoBehaviour;
					if (mb == null || mb.destroyed || !mb.enabled || !mb.started && message.EndsWith("Update")) continue;
					if (value == null) Send(mb, message); else SendMessage(mb, message, value);
				}
			}
		}

		static void Report(Exception e)
		{
			Errors.Add(e);
			Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		// ---- activity ----

		internal static void ComponentAdded(Component c)
		{
			if (c is Behaviour && !c.gameObject.isAsset) RefreshBehaviour((Behaviour)c);
		}

		internal static void RefreshBehaviour(Behaviour b)
		{
			GameObject go = b.gameObject;
			if (b.destroyed || go.isAsset) return;
			bool active = go.activeInHierarchy;
			if (active && !b.awoken) { b.awoken = true; Send(b, "Awake"); if (b.destroyed) return; }
			bool should = active && b.enabled;
			if (should && !b.enableSent)
			{
				b.enableSent = true;
				Send(b, "OnEnable");
				if (!b.started && !b.startQueued) { b.startQueued = true; startQueue.Add(b); }
			}
			else if (!should && b.enableSent)
			{
				b.enableSent = false;
				Send(b, "OnDisable");
			}
			if (!active && b is MonoBehaviour) StopCoroutines((MonoBehaviour)b, c => true);
		}

		internal static void RefreshActive(GameObject go)
		{
			if (go.isAsset) return;
			foreach (Component c in go.components.ToArray()) if (c is Behaviour) RefreshBehaviour((Behaviour)c);
			foreach (Transform child in go.transform.children.ToArray()) RefreshActive(child.gameObject);
		}

		internal static void Activate(GameObject go) { RefreshActive(go); }

		internal static void Reparented(GameObject go)
		{
			Transform p = go.transform.parent;
			if (p != null && p.gameObject.isAsset && !go.isAsset) MakeAsset(go);
			else RefreshActive(go);
		}

		static void MakeAsset(GameObject go)
		{
			go.isAsset = true;
			scene.Remove(go);
			foreach (Transform child in go.transform.children) MakeAsset(child.gameObject);
		}

		static void RunStarts()
		{
			while (startQueue.Count > 0)
			{
				Behaviour[] batch = startQueue.ToArray();
				startQueue.Clear();
				foreach (Behaviour b in batch)
				{
					b.startQueued = false;
					if (b.destroyed || b.started) continue;
					if (!b.isActiveAndEnabled) continue;
					b.started = true;
					Send(b, "Start");
				}
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			co.steppedFrame = frame;
			while (!co.done)
			{
				if (co.stack.Count == 0) { co.done = true; break; }
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Report(e); co.done = true; break; }
				if (co.done) break;
				if (!more) { co.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
				co.waitFor = y;
				if (y is WaitForSeconds) co.resumeAt = time + ((WaitForSeconds)y).seconds;
				if (y is WaitForSecondsRealtime) co.resumeAt = realtime + ((WaitForSecondsRealtime)y).seconds;
				return;
			}
			coroutines.Remove(co);
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			object w = co.waitFor;
			if (endOfFrame) return w is WaitForEndOfFrame;
			if (co.steppedFrame == frame || w is WaitForEndOfFrame) return false;
			if (w is WaitForSeconds) return time >= co.resumeAt;
			if (w is WaitForSecondsRealtime) return realtime >= co.resumeAt;
			if (w is Coroutine) return ((Coroutine)w).done;
			if (w is CustomYieldInstruction) return !((CustomYieldInstruction)w).keepWaiting;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			return true;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			bool again = true;
			while (again)
			{
				again = false;
				foreach (Coroutine co in coroutines.ToArray())
				{
					if (co.done || co.owner.destroyed || !Ready(co, endOfFrame)) continue;
					if (endOfFrame) co.waitFor = null;
					Step(co);
					if (co.done) again = true;
				}
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (co.owner == (object)owner && which(co)) { co.done = true; coroutines.Remove(co); }
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
		{
			invokes.Add(new InvokeEntry { owner = owner, method = method, at = time + delay, repeat = repeat });
		}
		internal static void CancelInvoke(MonoBehaviour owner, string method) { invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method)); }
		internal static bool IsInvoking(MonoBehaviour owner, string method) { return invokes.Any(i => i.owner == (object)owner && (method == null || i.method == method)); }

		static void RunInvokes()
		{
			foreach (InvokeEntry e in invokes.OrderBy(i => i.at).ToArray())
			{
				if (!invokes.Contains(e)) continue;
				if (e.owner.destroyed) { invokes.Remove(e); continue; }
				if (e.at > time) continue;
				if (e.repeat > 0f) e.at += Mathf.Max(e.repeat, deltaTime); else invokes.Remove(e);
				SendMessage(e.owner, e.method, null);
			}
		}

		// ---- Destroy ----

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, time + delay));
		}

		static void RunDestroys()
		{
			foreach (var e in destroyQueue.ToArray())
			{
				if (e.Value > time) continue;
				destroyQueue.Remove(e);
				DestroyNow(e.Key);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			var go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) DestroyComponent(c);
				go.destroyed = true;
				go.transform.SetParentRaw(null);
				scene.Remove(go);
				return;
			}
			var comp = obj as Component;
			if (comp != null) { DestroyComponent(comp); comp.gameObject.RemoveComponent(comp); return; }
			obj.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			var b = c as Behaviour;
			if (b != null && !c.gameObject.isAsset)
			{
				if (b.enableSent) { b.enableSent = false; Send(b, "OnDisable"); }
				if (b.awoken) Send(b, "OnDestroy");
			}
			var mb = c as MonoBehaviour;
			if (mb != null) { StopCoroutines(mb, x => true); CancelInvoke(mb, null); }
			c.destroyed = true;
		}

		static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
		}

		// ---- input and app events: what the device's engine sends ----

		/// <summary>The mouse pressed on the object at its screen point (OnMouseDown), moved by the pixels over the
		/// frames (OnMouseDrag each frame), then released (OnMouseUp, OnMouseUpAsButton); a click when frames is 0.</summary>
		public static void MouseDrag(GameObject target, Vector2 pixels, int frames = 10)
		{
			Camera cam = Camera.main;
			Vector3 start = cam != null ? cam.WorldToScreenPoint(target.transform.position) : new Vector3(Screen.width / 2, Screen.height / 2, 0f);
			Input.mousePosition = new Vector3(start.x, start.y, 0f);
			Input.ButtonsDown.Add(0);
			Input.ButtonsHeld.Add(0);
			target.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
			Tick(FrameTime);
			for (int i = 1; i <= frames && !target.destroyed; i++)
			{
				Input.mousePosition = new Vector3(start.x + pixels.x * i / frames, start.y + pixels.y * i / frames, 0f);
				target.SendMessage("OnMouseDrag", SendMessageOptions.DontRequireReceiver);
				Tick(FrameTime);
			}
			Input.ButtonsHeld.Remove(0);
			Input.ButtonsUp.Add(0);
			if (!target.destroyed) target.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
			if (!target.destroyed) target.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
			Tick(FrameTime);
		}

		/// <summary>Fingers on the screen over the frames: one finger from a moved by the pixels, or with a second
		/// finger at b, both moved (b by pixelsB): apart or together is a pinch.</summary>
		public static void Touch(Vector2 a, Vector2 pixels, int frames = 10, Vector2? b = null, Vector2 pixelsB = default(Vector2))
		{
			for (int i = 0; i <= frames + 1; i++)
			{
				TouchPhase phase = i == 0 ? TouchPhase.Began : i > frames ? TouchPhase.Ended : TouchPhase.Moved;
				int step = Math.Min(i, frames);
				var list = new List<Touch> { Finger(0, a + pixels * step / frames, pixels / frames, phase) };
				if (b != null) list.Add(Finger(1, b.Value + pixelsB * step / frames, pixelsB / frames, phase));
				Input.touches = list.ToArray();
				Tick(FrameTime);
			}
			Input.touches = new Touch[0];
		}

		static Touch Finger(int id, Vector2 position, Vector2 delta, TouchPhase phase)
		{
			return new Touch { fingerId = id, position = position, deltaPosition = phase == TouchPhase.Moved ? delta : Vector2.zero, deltaTime = FrameTime, tapCount = 1, phase = phase };
		}

		/// <summary>The app going to the background (paused) or coming back: OnApplicationFocus and OnApplicationPause to every script.</summary>
		public static void Pause(bool paused)
		{
			if (paused) Broadcast("OnApplicationFocus", false);
			Broadcast("OnApplicationPause", paused);
			if (!paused) Broadcast("OnApplicationFocus", true);
			Tick(FrameTime);
		}

		// ---- scenes ----

		internal static AsyncOperation RequestScene(string sceneName)
		{
			pendingScene = sceneName;
			pendingOperation = new AsyncOperation();
			if (!inFrame) { } // loads at the end of the next frame
			return pendingOperation;
		}

		static void LoadPending()
		{
			string name = pendingScene;
			AsyncOperation op = pendingOperation;
			if (op != null && !op.allowSceneActivation) { op.progress = 0.9f; return; }
			pendingScene = null; pendingOperation = null;
			foreach (GameObject go in scene.ToArray())
				if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
			destroyQueue.RemoveAll(e => e.Key.destroyed);
			CurrentScene = name;
			Action builder;
			if (sceneBuilders.TryGetValue(name, out builder)) builder();
			if (op != null) { op.progress = 1f; op.isDone = true; }
			SceneLoaded?.Invoke(name);
		}
	}
}
