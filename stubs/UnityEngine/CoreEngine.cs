// Stand-in for the Unity engine's player loop: the scene's objects, the lifecycle messages (Awake,
// OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, OnApplicationQuit), coroutines, Invoke,
// Instantiate and Destroy, simulated time, and scene loading. Engine is the host's entry point.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Every frame is exactly 1/60 s of game time, so deltaTime changes only with timeScale. In
		/// Unity it follows the real length of each frame.
		/// </summary>
		public const float FrameTime = 1f / 60f;
		public static float UnscaledDelta { get { return FrameTime; } }
		/// <summary>Raised once a frame after the built-in components' work (DOTween ticks here).</summary>
		public static event Action Frame;
		/// <summary>The folder where PlayerPrefs are kept.</summary>
		public static string DataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-data");
		public static bool QuitRequested { get; internal set; }
		internal static bool Loading;

		private static readonly List<GameObject> _objects = new List<GameObject>();
		private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		private static readonly List<Tuple<MonoBehaviour, string, float>> _invokes = new List<Tuple<MonoBehaviour, string, float>>();
		private static readonly HashSet<Object> _toDestroy = new HashSet<Object>();
		private static readonly Dictionary<int, Action> _scenes = new Dictionary<int, Action>();
		private static int _sceneToLoad = -1;
		private static readonly Dictionary<string, MethodInfo> _messages = new Dictionary<string, MethodInfo>();

		public static IEnumerable<GameObject> Objects { get { return _objects.ToArray(); } }

		public static void RegisterScene(int index, Action build) { _scenes[index] = build; }

		/// <summary>Builds the scene now: every object is made first, then each wakes in creation order.</summary>
		public static void LoadScene(int index)
		{
			_sceneToLoad = -1;
			Unload();
			Loading = true;
			try { _scenes[index](); }
			finally { Loading = false; }
			// Objects made while filling are filled in their turn, and all of them wake.
			for (int i = 0; i < _objects.Count; i++)
			{
				foreach (Component c in _objects[i]._components.ToArray()) { FillSerializedFields(c); }
			}
			foreach (GameObject go in _objects.ToArray())
			{
				foreach (Component c in go._components.ToArray()) { Refresh(c); }
			}
		}

		internal static void RequestScene(int index) { _sceneToLoad = index; }

		public static void Press(KeyCode key) { Input._pending.Add(key); }

		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
			for (int i = 0; i < frames && !QuitRequested; i++) { Step(); }
		}

		public static void Step()
		{
			Input.BeginFrame();
			Time.Advance(FrameTime);

			foreach (MonoBehaviour mb in LiveBehaviours().Where(m => !m._started).ToArray())
			{
				if (!mb._live || mb._started) { continue; }
				mb._started = true;
				object result = Send(mb, "Start");
				if (result is IEnumerator routine) { StartCoroutine(mb, routine); }
			}
			foreach (MonoBehaviour mb in LiveBehaviours().ToArray()) { if (mb._live) { Send(mb, "Update"); } }
			RunInvokes();
			RunCoroutines(false);
			foreach (MonoBehaviour mb in LiveBehaviours().ToArray()) { if (mb._live) { Send(mb, "LateUpdate"); } }
			foreach (Component c in AllComponents().Where(c => c._live).ToArray())
			{
				if (c._live) { Guard(c.EngineFrame); }
			}
			Guard(() => { if (Frame != null) { Frame(); } });
			RunCoroutines(true);
			foreach (Object obj in _toDestroy.ToArray()) { DestroyNow(obj); }
			_toDestroy.Clear();
			if (_sceneToLoad >= 0) { LoadScene(_sceneToLoad); }
			Input.EndFrame();
		}

		public static void Quit()
		{
			if (QuitRequested) { return; }
			foreach (MonoBehaviour mb in LiveBehaviours().ToArray()) { Send(mb, "OnApplicationQuit"); }
			PlayerPrefs.Save();
			QuitRequested = true;
		}

		/// <summary>Clears the whole engine: a test's fresh start.</summary>
		public static void Reset()
		{
			Unload();
			_toDestroy.Clear();
			_sceneToLoad = -1;
			QuitRequested = false;
			Time.Reset();
			DG.Tweening.TweenManager.Clear();
			PlayerPrefs.Reload();
		}

		/// <summary>The scene goes as a whole: every OnDisable, then every OnDestroy, then the objects.</summary>
		private static void Unload()
		{
			Component[] all = AllComponents().ToArray();
			foreach (Component c in all.Where(c => c._live))
			{
				c._live = false;
				Guard(c.EngineDisable);
				Send(c, "OnDisable");
			}
			foreach (Component c in all.Where(c => c._awoken)) { Send(c, "OnDestroy"); }
			foreach (Component c in all) { c._destroyed = true; }
			foreach (GameObject go in _objects) { go._destroyed = true; }
			_objects.Clear();
			_coroutines.Clear();
			_invokes.Clear();
		}

		// ---------------- objects ----------------

		internal static void Register(GameObject go) { _objects.Add(go); }

		internal static IEnumerable<Component> AllComponents()
		{
			return _objects.Where(o => !o._destroyed).SelectMany(o => o._components).Where(c => !c._destroyed);
		}

		private static IEnumerable<MonoBehaviour> LiveBehaviours() { return AllComponents().OfType<MonoBehaviour>().Where(m => m._live); }

		internal static IEnumerable<T> FindAll<T>(bool includeInactive)
		{
			IEnumerable<Component> comps = AllComponents().Where(c => includeInactive || c.gameObject.activeInHierarchy);
			if (typeof(T) == typeof(GameObject)) { return comps.OfType<Transform>().Select(t => t.gameObject).OfType<T>(); }
			return comps.OfType<T>();
		}

		internal static Component CreateComponent(Type type, GameObject go)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c._gameObject = go;
			go._components.Add(c);
			return c;
		}

		/// <summary>Brings a component's lifecycle in line with its object's state: Awake once when first active, then OnEnable or OnDisable.</summary>
		internal static void Refresh(Component c)
		{
			if (Loading || c._destroyed) { return; }
			bool active = c.gameObject.activeInHierarchy;
			if (active && !c._awoken)
			{
				c._awoken = true;
				Send(c, "Awake");
				active = c.gameObject.activeInHierarchy;
			}
			bool live = active && !c._destroyed && (!(c is Behaviour b) || b.enabled);
			if (live == c._live) { return; }
			c._live = live;
			if (live)
			{
				Guard(c.EngineEnable);
				Send(c, "OnEnable");
			}
			else
			{
				Guard(c.EngineDisable);
				Send(c, "OnDisable");
				if (!active) { StopCoroutines(r => r.Owner == c); }
			}
		}

		internal static void RefreshHierarchy(GameObject go)
		{
			foreach (Component c in go._components.ToArray()) { Refresh(c); }
			foreach (Transform child in go.transform) { RefreshHierarchy(child.gameObject); }
		}

		internal static void Destroy(Object obj)
		{
			if (obj is null || obj._destroyed) { return; }
			_toDestroy.Add(obj);
		}

		private static void DestroyNow(Object obj)
		{
			if (obj is null || obj._destroyed) { return; }
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform) { DestroyNow(child.gameObject); }
				foreach (Component c in go._components.ToArray()) { DestroyComponent(c); }
				go._destroyed = true;
				if (go.transform.parent is object) { go.transform.parent._children.Remove(go.transform); }
				_objects.Remove(go);
			}
			else if (obj is Component c)
			{
				if (c is Transform) { DestroyNow(c.gameObject); }
				else { DestroyComponent(c); c.gameObject._components.Remove(c); }
			}
			else
			{
				obj._destroyed = true;
			}
		}

		private static void DestroyComponent(Component c)
		{
			if (c._live)
			{
				c._live = false;
				Guard(c.EngineDisable);
				Send(c, "OnDisable");
			}
			if (c._awoken) { Send(c, "OnDestroy"); }
			c._destroyed = true;
			StopCoroutines(r => r.Owner == c);
		}

		// ---------------- serialized fields ----------------

		internal static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) { continue; }
					if (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) { yield return f; }
				}
			}
		}

		/// <summary>
		/// What the scene leaves unset is filled as the engine's serializer would leave it: arrays,
		/// lists and strings empty, serializable classes made; a reference to one of the game's own
		/// components with the scene's object of that type (made when there is none), a reference to
		/// a built-in component, a Transform or a GameObject with a new child of its own.
		/// </summary>
		private static void FillSerializedFields(Component c)
		{
			if (!(c is MonoBehaviour)) { return; }
			foreach (FieldInfo f in SerializedFields(c.GetType()))
			{
				if (f.GetValue(c) != null) { continue; }
				Type ft = f.FieldType;
				object value = null;
				if (ft == typeof(string)) { value = ""; }
				else if (ft.IsArray) { value = Array.CreateInstance(ft.GetElementType(), 0); }
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) { value = Activator.CreateInstance(ft); }
				else if (ft == typeof(GameObject)) { value = Child(c, f.Name); }
				else if (ft == typeof(Transform) || ft == typeof(RectTransform)) { value = Child(c, f.Name).transform; }
				else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract)
				{
					// In Unity an object reference left unassigned in the scene stays null. Here a
					// field of a concrete component type is given a component (the scene's first
					// one of that type, or a new one), so a null check on it after loading finds
					// an object.
					bool gameType = ft.Assembly != typeof(Engine).Assembly;
					value = gameType ? FindAll<Component>(true).FirstOrDefault(x => ft.IsInstanceOfType(x)) : null;
					if (value == null)
					{
						GameObject owner = gameType ? new GameObject(ft.Name) : Child(c, f.Name);
						value = CreateComponent(ft, owner);
					}
				}
				else if (ft.IsClass && !typeof(Object).IsAssignableFrom(ft) && ft.IsSerializable && ft.GetConstructor(Type.EmptyTypes) != null)
				{
					value = Activator.CreateInstance(ft);
				}
				if (value != null) { f.SetValue(c, value); }
			}
		}

		private static GameObject Child(Component owner, string name)
		{
			GameObject go = new GameObject(name.TrimStart('_'));
			go.transform.SetParent(owner.transform);
			return go;
		}

		// ---------------- instantiate ----------------

		internal static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			GameObject source = original is GameObject g ? g : (original as Component).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(source, map);
			copy.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map.ToArray())
			{
				if (pair.Key is Component from && !(from is Transform)) { CopyFields(from, (Component)pair.Value, map); }
			}
			bool wasLoading = Loading;
			Loading = true;
			copy.transform.SetParent(parent);
			Loading = wasLoading;
			RefreshHierarchy(copy);
			return (T)map[original];
		}

		private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
		{
			bool wasLoading = Loading;
			Loading = true;
			GameObject copy = new GameObject(source.name);
			copy.SetActive(source.activeSelf);
			copy.layer = source.layer;
			Transform st = source.transform, ct = copy.transform;
			ct.localPosition = st.localPosition;
			ct.localRotation = st.localRotation;
			ct.localScale = st.localScale;
			((RectTransform)ct).sizeDelta = ((RectTransform)st).sizeDelta;
			map[source] = copy;
			map[st] = ct;
			foreach (Component c in source._components)
			{
				if (c is Transform || c._destroyed) { continue; }
				map[c] = CreateComponent(c.GetType(), copy);
			}
			foreach (Transform child in st)
			{
				CopyTree(child.gameObject, map).transform.SetParent(ct);
			}
			Loading = wasLoading;
			return copy;
		}

		private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			IEnumerable<FieldInfo> fields = from is MonoBehaviour ? SerializedFields(from.GetType()) : AllFields(from.GetType());
			foreach (FieldInfo f in fields)
			{
				f.SetValue(to, Remap(f.GetValue(from), map));
			}
			if (from is Behaviour b) { ((Behaviour)to).enabled = b.enabled; }
		}

		private static IEnumerable<FieldInfo> AllFields(Type type)
		{
			for (Type t = type; t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!typeof(Delegate).IsAssignableFrom(f.FieldType)) { yield return f; }
				}
			}
		}

		private static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) { return o is object && map.TryGetValue(o, out Object mapped) ? mapped : o; }
			if (value is Array array && !array.GetType().GetElementType().IsValueType)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) { copy.SetValue(Remap(copy.GetValue(i), map), i); }
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType && !list.GetType().GetGenericArguments()[0].IsValueType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) { copy.Add(Remap(item, map)); }
				return copy;
			}
			return value;
		}

		// ---------------- messages ----------------

		internal static object Send(Component c, string message)
		{
			MethodInfo m = Message(c.GetType(), message);
			if (m == null) { return null; }
			try { return m.Invoke(c, null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		internal static MethodInfo Message(Type type, string message)
		{
			string key = type.FullName + "." + message;
			if (_messages.TryGetValue(key, out MethodInfo cached)) { return cached; }
			MethodInfo found = null;
			for (Type t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				found = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			}
			_messages[key] = found;
			return found;
		}

		private static void Guard(Action action)
		{
			try { action(); }
			catch (Exception e) { Debug.LogException(e); }
		}

		// ---------------- coroutines and Invoke ----------------

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine(owner, routine);
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				co.Done = true;
				return co;
			}
			_coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(Func<Coroutine, bool> which)
		{
			foreach (Coroutine co in _coroutines.Where(which).ToArray())
			{
				co.Done = true;
				_coroutines.Remove(co);
			}
		}

		private static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in _coroutines.ToArray())
			{
				if (!co.Done && co.Ready(endOfFrame)) { Advance(co); }
			}
		}

		private static void Advance(Coroutine co)
		{
			bool more;
			try { more = co.Routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more || co.Done)
			{
				co.Done = true;
				_coroutines.Remove(co);
				return;
			}
			object current = co.Routine.Current;
			if (current is IEnumerator nested) { current = StartCoroutine(co.Owner, nested); }
			co.Wait(current);
		}

		internal static void Invoke(MonoBehaviour owner, string method, float delay)
		{
			_invokes.Add(Tuple.Create(owner, method, Time.time + delay));
		}

		private static void RunInvokes()
		{
			foreach (Tuple<MonoBehaviour, string, float> inv in _invokes.Where(i => Time.time >= i.Item3).ToArray())
			{
				_invokes.Remove(inv);
				if (inv.Item1 != null) { Send(inv.Item1, inv.Item2); }
			}
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float Seconds;
		public WaitForSeconds(float seconds) { Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour Owner;
		internal readonly IEnumerator Routine;
		internal bool Done;
		private object _waitOn;
		private int _frame;
		private float _until;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { Owner = owner; Routine = routine; }

		internal void Wait(object on)
		{
			_waitOn = on;
			_frame = Time.frameCount;
			if (on is WaitForSeconds w) { _until = Time.time + w.Seconds; }
		}

		/// <summary>Nothing and a plain value resume the next frame; the rest wait for their condition.</summary>
		internal bool Ready(bool endOfFrame)
		{
			if (_waitOn is WaitForEndOfFrame) { return endOfFrame; }
			if (endOfFrame || Time.frameCount <= _frame) { return false; }
			if (_waitOn is WaitForSeconds) { return Time.time >= _until; }
			if (_waitOn is Coroutine c) { return c.Done; }
			if (_waitOn is AsyncOperation op) { return op.isDone; }
			return true;
		}
	}

	public static class Time
	{
		public static float timeScale = 1f;
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		/// <summary>
		/// This is simulated unscaled time, not Unity's wall-clock time. It grows by 1/60 s per
		/// Step, whatever timeScale is, and goes back to 0 on Engine.Reset.
		/// </summary>
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static int frameCount { get; private set; }

		internal static void Advance(float frame)
		{
			frameCount++;
			unscaledDeltaTime = frame;
			deltaTime = frame * timeScale;
			time += deltaTime;
			unscaledTime += frame;
		}

		internal static void Reset()
		{
			timeScale = 1f;
			deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
			frameCount = 0;
		}
	}

	public enum KeyCode
	{
		/// <summary>
		/// Only these keys, numbered from 0 in this order. Unity's KeyCode has many more keys and
		/// other numbers (Space is 32, A is 97), so a key cast to int differs from Unity.
		/// </summary>
		None, Backspace, Tab, Return, Escape, Space,
		UpArrow, DownArrow, RightArrow, LeftArrow,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9
	}

	/// <summary>The keyboard: a key the host presses is down for one frame.</summary>
	public static class Input
	{
		internal static readonly HashSet<KeyCode> _pending = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();

		public static bool anyKeyDown { get { return _down.Count > 0; } }
		/// <summary>
		/// Always the origin here, while Unity reports the pointer's position in pixels.
		/// </summary>
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static bool GetKeyDown(KeyCode key) { return _down.Contains(key); }

		internal static void BeginFrame()
		{
			_down.Clear();
			_down.UnionWith(_pending);
			_pending.Clear();
		}

		internal static void EndFrame() { _down.Clear(); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Out.WriteLine(message); }
		public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Out.WriteLine("Error: " + message); }
		public static void LogException(Exception e) { Console.Out.WriteLine("Exception: " + e); }
	}

	public static class Application
	{
		/// <summary>
		/// Fixed values: never the editor and always a Windows player, whatever machine runs this,
		/// unlike Unity, which reports where it actually runs.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
		public static void Quit() { Engine.Quit(); }
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>At the end of the frame the scene's objects go and the scene is built again.</summary>
		public static void LoadScene(int sceneBuildIndex) { Engine.RequestScene(sceneBuildIndex); }
	}
}
