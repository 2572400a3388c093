// Stand-in for UnityEngine.Animator, StateMachineBehaviour and AnimatorStateInfo (Unity engine):
// no poses; each animator runs a plain state machine the host defines (states with a length and
// their StateMachineBehaviours and animation event; transitions on a trigger, a bool or the end of
// a state's time).
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}

		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}
	}

	public class Animator : Behaviour
	{
		private class State
		{
			public string Name;
			public float Length;
			public StateMachineBehaviour[] Behaviours;
			public string Event;     // the method called on the GameObject's scripts at the state's end
		}

		private class Transition
		{
			public string From;      // null: from any state
			public string To;
			public string Trigger;   // taken when this trigger is set (and consumed)
			public string Bool;      // taken when this bool has BoolValue
			public bool BoolValue;
			// neither: taken when the state's length of time has passed
		}

		// Lists only, so that Instantiate gives a copy its own parameters.
		private List<State> _states = new List<State>();
		private List<Transition> _transitions = new List<Transition>();
		private List<string> _trueBools = new List<string>();
		private List<string> _triggers = new List<string>();
		private State _current;
		private float _stateTime;

		// Host: the state the machine is in (null until its first frame after being enabled).
		public string CurrentState
		{
			get { return _current == null ? null : _current.Name; }
		}

		// Host: adds a state; the first one added is the default state.
		public void AddState(string name, float length = 0f, params StateMachineBehaviour[] behaviours)
		{
			_states.Add(new State { Name = name, Length = length, Behaviours = behaviours ?? new StateMachineBehaviour[0] });
		}

		// Host: an animation event, called by name when the state (which needs a length > 0) reaches its end.
		public void AddEvent(string state, string method)
		{
			_states.Find(s => s.Name == state).Event = method;
		}

		// Host: from == null means from any state (checked before the current state's own).
		public void AddTransition(string from, string to, string trigger)
		{
			_transitions.Add(new Transition { From = from, To = to, Trigger = trigger });
		}

		public void AddBoolTransition(string from, string to, string boolName, bool value)
		{
			_transitions.Add(new Transition { From = from, To = to, Bool = boolName, BoolValue = value });
		}

		// Host: taken once the state "from" (which needs a length > 0) has run its length of time.
		public void AddExitTransition(string from, string to)
		{
			_transitions.Add(new Transition { From = from, To = to });
		}

		// Bools are false until set.
		public void SetBool(string name, bool value)
		{
			_trueBools.Remove(name);
			if (value)
			{
				_trueBools.Add(name);
			}
		}

		// A trigger stays set until a transition consumes it.
		public void SetTrigger(string name)
		{
			if (!_triggers.Contains(name))
			{
				_triggers.Add(name);
			}
		}

		// The default state is entered on the first frame after the animator is enabled.
		protected internal override void EngineEnable()
		{
			_current = null;
		}

		// Like the engine, disabling resets the parameters.
		protected internal override void EngineDisable()
		{
			_current = null;
			_trueBools.Clear();
			_triggers.Clear();
		}

		protected internal override void EngineFrame()
		{
			if (_current == null)
			{
				if (_states.Count > 0)
				{
					Enter(_states[0]);
				}
				return;
			}
			_stateTime += Time.deltaTime;
			if (_current.Event != null && _current.Length > 0f && _stateTime >= _current.Length && _stateTime - Time.deltaTime < _current.Length)
			{
				foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
				{
					Engine.Send(mb, _current.Event);
				}
			}
			Transition taken = Find(true) ?? Find(false);
			if (taken == null)
			{
				return;
			}
			if (taken.Trigger != null)
			{
				_triggers.Remove(taken.Trigger);
			}
			State next = _states.Find(s => s.Name == taken.To);
			State old = _current;
			foreach (StateMachineBehaviour b in old.Behaviours)
			{
				b.OnStateExit(this, new AnimatorStateInfo(), 0);
			}
			if (next != null && _current == old)
			{
				Enter(next);
			}
		}

		private Transition Find(bool anyState)
		{
			foreach (Transition t in _transitions)
			{
				if (anyState ? t.From != null : t.From != _current.Name)
				{
					continue;
				}
				bool value = t.Bool != null && _trueBools.Contains(t.Bool);
				// An any-state bool transition does not re-enter the state it leads to while it holds.
				if (t.Trigger != null ? _triggers.Contains(t.Trigger)
					: t.Bool != null ? value == t.BoolValue && !(anyState && t.To == _current.Name)
					: _current.Length > 0f && _stateTime >= _current.Length)
				{
					return t;
				}
			}
			return null;
		}

		private void Enter(State state)
		{
			_current = state;
			_stateTime = 0f;
			foreach (StateMachineBehaviour b in state.Behaviours)
			{
				b.OnStateEnter(this, new AnimatorStateInfo(), 0);
			}
		}
	}
}
