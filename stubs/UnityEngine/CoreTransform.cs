// Stand-in for UnityEngine.Transform and RectTransform (Unity engine): the hierarchy with local and
// world positions. Every GameObject here carries a RectTransform, so UI and scene objects are alike.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Transforms form a parent-child tree, and world positions are computed from the parents on
	/// each read.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		private Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return _parent; } set { SetParent(value); } }
		public int childCount { get { return _children.Count; } }
		public Transform GetChild(int index) { return _children[index]; }
		public IEnumerator GetEnumerator() { return new List<Transform>(_children).GetEnumerator(); }

		/// <summary>
		/// Unity keeps the world position here, but this stub keeps localPosition, so the world
		/// position moves with the new parent.
		/// </summary>
		public void SetParent(Transform newParent)
		{
			if (_parent == newParent) { return; }
			if (_parent is object) { _parent._children.Remove(this); }
			_parent = newParent;
			if (newParent is object) { newParent._children.Add(this); }
			Engine.RefreshHierarchy(gameObject);
		}

		public Transform FindChild(string childName)
		{
			// A path such as "a/b" walks down the hierarchy, as in the engine.
			Transform current = this;
			foreach (string part in childName.Split('/'))
			{
				current = current._children.Find(c => c.gameObject.name == part);
				if (current == null) { return null; }
			}
			return current;
		}

		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return _parent is object ? _parent.TransformPoint(localPosition) : localPosition; }
			set { localPosition = _parent is object ? _parent.InverseTransformPoint(value) : value; }
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			// Unlike Unity, the point is scaled by this localScale alone and not by the ancestors'
			// scales.
			Vector3 scaled = new Vector3(point.x * localScale.x, point.y * localScale.y, point.z * localScale.z);
			return position + Rotate(WorldRotation(), scaled);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Quaternion r = WorldRotation();
			Vector3 local = Rotate(new Quaternion(-r.x, -r.y, -r.z, r.w), point - position);
			return new Vector3(Divide(local.x, localScale.x), Divide(local.y, localScale.y), Divide(local.z, localScale.z));
		}

		private static float Divide(float a, float b) { return b == 0f ? 0f : a / b; }

		private Quaternion WorldRotation()
		{
			Quaternion r = localRotation;
			for (Transform p = _parent; p is object; p = p._parent) { r = Quaternion.Multiply(p.localRotation, r); }
			return r;
		}

		private static Vector3 Rotate(Quaternion q, Vector3 v)
		{
			Quaternion r = Quaternion.Multiply(Quaternion.Multiply(q, new Quaternion(v.x, v.y, v.z, 0f)), new Quaternion(-q.x, -q.y, -q.z, q.w));
			return new Vector3(r.x, r.y, r.z);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100f, 100f);

		public Vector2 anchoredPosition
		{
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		public Rect rect { get { return new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y); } }
	}
}
