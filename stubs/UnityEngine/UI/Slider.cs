// Stand-in for UnityEngine.UI.Selectable, UnityEngine.UI.Slider (Unity UI) and UnityEngine.Events.UnityEvent<T0>/UnityAction<T0>.
// Setting a slider's value clamps it to minValue..maxValue and, when it changes, invokes
// onValueChanged with the new value, as Unity does whether or not the slider is interactable.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call)
		{
			_listeners.Add(call);
		}

		public void RemoveListener(UnityAction<T0> call)
		{
			_listeners.Remove(call);
		}

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in _listeners.ToArray())
			{
				call(arg0);
			}
		}
	}
}

namespace UnityEngine.UI
{
	public class Selectable : Behaviour
	{
		public bool interactable = true;
	}

	public class Slider : Selectable
	{
		float _minValue;
		float _maxValue = 1f;
		float _value;

		public Events.UnityEvent<float> onValueChanged = new Events.UnityEvent<float>();

		public float minValue
		{
			get { return _minValue; }
			set { _minValue = value; this.value = _value; }
		}

		public float maxValue
		{
			get { return _maxValue; }
			set { _maxValue = value; this.value = _value; }
		}

		public float value
		{
			get { return _value; }
			set
			{
				float clamped = Mathf.Clamp(value, _minValue, _maxValue);
				if (clamped == _value)
				{
					return;
				}
				_value = clamped;
				onValueChanged.Invoke(clamped);
			}
		}
	}
}
