/*
 * A ScriptableObject asset holding an ordered, serialized list of control states, which
 * ControlStateMachine reads through States. SetStates and Initialize replace the whole list,
 * creating it first when none was serialized.
 */
using SYDATO.Core;
using UnityEngine;
using System.Collections.Generic;
using Malee;

namespace SYDATO.Game.Logic {
	public sealed class ControlStateSet : ScriptableObject	{
		[SerializeField]
		[Reorderable]				// Malee reorderable lists
		private ControlStateArray _states;
		public int Count { get { return (_states == null) ? 0 : _states.Count; } }
		public void Initialize(IEnumerable<ControlState> states) {
			SetStates(states);
		}

		[System.Serializable]
		public class ControlStateArray : ReorderableArray<ControlState> { }
	
		public ControlState this[string name]	{
			get 
			{
				// Linear search by name, ignoring case; the first match wins and null means none
				// matched.
				foreach(ControlState c in _states)
					if(c.StateName.EqualsIgnoreCase(name))
						return c;
				return null;
			}
		}

		public ControlState this[int index]
		{
			get
			{
				return _states[index];
			}
		}

		public List<ControlState> States { get { return _states.ToList(); } }

		public void SetStates(IEnumerable<ControlState> newStates) {
			if(_states == null)
				_states = new ControlStateArray();
			_states.Clear();
			_states.AddRange(newStates);
		}

		public List<ControlState> ToList() {
			// Returns a new empty list when there are no states.
			if (_states == null || _states.Count == 0) {
				return new List<ControlState>();
			}

			return _states.ToList();
		}
	}
}
