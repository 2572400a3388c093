// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, ScriptableObject): objects, components, activation and the lifecycle messages,
// driven by the frame loop in CoreEngine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Creating, destroying, activating, enabling and finding objects all go through Engine, which
	/// keeps the registry and lifecycle state, and a destroyed Object equals null and reads false,
	/// as in Unity.
	/// </summary>
	public class Object
	{
		private string _name;
		internal bool _destroyed;

		/// <summary>A component's name is its GameObject's, as in the engine.</summary>
		public string name
		{
			get { return this is Component c && c._gameObject != null ? c._gameObject.name : _name ?? GetType().Name; }
			set { if (this is Component c && c._gameObject != null) { c._gameObject.name = value; } else { _name = value; } }
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a._destroyed;
			bool bNull = b is null || b._destroyed;
			if (aNull || bNull) { return aNull && bNull; }
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && _destroyed; }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name; }

		public static void Destroy(Object obj) { Engine.Destroy(obj); }
		public static T Instantiate<T>(T original) where T : Object { return Engine.Instantiate(original, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return Engine.Instantiate(original, parent); }

		/// <summary>Components of active GameObjects only, in creation order.</summary>
		public static T FindObjectOfType<T>() where T : Object { return Engine.FindAll<T>(false).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return Engine.FindAll<T>(false).ToArray(); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		private readonly Transform _transform;
		private bool _activeSelf = true;
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			_transform = new RectTransform();
			_transform._gameObject = this;
			_components.Add(_transform);
			Engine.Register(this);
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return _activeSelf; } }
		public bool activeInHierarchy { get { return !_destroyed && _activeSelf && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (_activeSelf == value) { return; }
			_activeSelf = value;
			Engine.RefreshHierarchy(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform) || type == typeof(RectTransform)) { return _transform; }
			Component c = Engine.CreateComponent(type, this);
			Engine.Refresh(c);
			return c;
		}

		public T GetComponent<T>() { return Components<T>().FirstOrDefault(); }
		public T[] GetComponents<T>() { return Components<T>().ToArray(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return _transform.GetComponentsInChildren<T>(includeInactive); }

		internal IEnumerable<T> Components<T>() { return _components.Where(c => !c._destroyed).OfType<T>(); }
	}

	public class Component : Object
	{
		internal GameObject _gameObject;
		internal bool _awoken, _live, _started;

		public GameObject gameObject { get { return _gameObject; } }
		public Transform transform { get { return _gameObject.transform; } }

		public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			Collect(transform, includeInactive, found);
			return found.ToArray();
		}

		private static void Collect<T>(Transform t, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !t.gameObject.activeInHierarchy) { return; }
			found.AddRange(t.gameObject.Components<T>());
			foreach (Transform child in t) { Collect(child, includeInactive, found); }
		}

		/// <summary>Once a frame, after the Updates and coroutines, while active and enabled.</summary>
		protected internal virtual void EngineFrame() { }
		protected internal virtual void EngineEnable() { }
		protected internal virtual void EngineDisable() { }
	}

	public class Behaviour : Component
	{
		private bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set { if (_enabled == value) { return; } _enabled = value; Engine.Refresh(this); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(c => c.Owner == this && c.Routine == routine); }
		public void StopCoroutine(Coroutine routine) { if (routine != null) { Engine.StopCoroutines(c => c == routine); } }
		public void StopAllCoroutines() { Engine.StopCoroutines(c => c.Owner == this); }
		public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time); }
	}

	public class ScriptableObject : Object
	{
		/// <summary>
		/// CreateInstance here needs a public parameterless constructor and only calls new T(),
		/// while Unity's version takes any ScriptableObject type without that constraint.
		/// </summary>
		public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
	}
}
