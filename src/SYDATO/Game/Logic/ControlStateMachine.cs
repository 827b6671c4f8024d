/*
 * Keeps a case-insensitive table of control states and tracks which one is active for the player's
 * brain. Notify forwards input events to the active state; while none is active, a Start event
 * activates the state named START. ActivateState switches states, calls Activate with the player
 * brain and raises OnActiveStateChanged. ShutDown turns processing off, so later Notify and
 * ActivateState calls do nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SYDATO.Game.Logic {
	public class ControlStateMachine {

		public event Action<ControlState> OnActiveStateChanged;

		public bool IsProcessingEnabled = true;
		public bool LogStateSwitches = false;
		public bool LogActions = false;
		public bool LogNotifications = false;

		private ActorBrain playerBrain;
		private ControlState _activeState;
		private bool displayHintIcons;
		/// <summary>
		/// Static, so every instance shares the last event that reached Notify while processing was
		/// on.
		/// </summary>
		private static ControlState.StateEventType prevEvent;

		private Dictionary<string, ControlState> _states;

		public ControlStateMachine(ActorBrain theBrain, ControlStateSet stateSet, InputDevice inputDevice)
		{
			playerBrain = theBrain;
			// GamePad input makes RefreshHUD show hint icons; any other device gets the mouse-mode
			// HUD.
			displayHintIcons = (inputDevice == InputDevice.GamePad);

			_states = new Dictionary<string, ControlState>(System.StringComparer.InvariantCultureIgnoreCase);
			foreach (ControlState state in stateSet.States) {
				AddState(state);
			}
		}

		public void ShutDown()
		{
			IsProcessingEnabled = false;
			playerBrain = null;
			_activeState = null;

			if(_states != null) {
				_states.Clear();
			}
		}

		public ControlState ActiveState {
			get { return _activeState; }
		}

		public void AddState(ControlState state)
		{
			if(state != null) {
				// A state whose name matches an earlier one in any case replaces it.
				if(_states.ContainsKey(state.StateName)) {
					Debug.LogWarningFormat("AddState(): existing state '{0}' replaced...", state.StateName);
					_states.Remove(state.StateName);
				}

				state.SetOwner(this);
				_states.Add(state.StateName, state);
			}
		}

		public void ClearStates()
		{
			_states.Clear();
		}

		public ControlState GetState(string stateName)
		{
			ControlState state = null;
			if (_states.TryGetValue(stateName, out state))
				return state;
			return null;
		}

		public void SetPlayerBrain(ActorBrain theBrain)
		{
			playerBrain = theBrain;
		}

		public void ActivateState(ControlState newState)
		{
			// Activating the current state again does nothing, so Activate and the change event
			// fire only on a real switch.
			if (IsProcessingEnabled && _activeState != newState) {
				_activeState = newState;
				_activeState.Activate(playerBrain);

				if (OnActiveStateChanged != null)
					OnActiveStateChanged(_activeState);

				if (LogStateSwitches)
					Debug.LogFormat("SM: ToState [{0}]", _activeState.StateName);
			}
		}
	
		public void Notify(ControlState.StateEventType evt, float value = 0f)
		{
			if (!IsProcessingEnabled)
				return;

			if (_activeState != null) {
				_activeState.Notify(evt, value);
			}
			else {
				if (evt == ControlState.StateEventType.Start) {
					var startState = GetState("START");
					if (startState != null)
						ActivateState(startState);
				}
			}

			prevEvent = evt;
		}

		public void RefreshHUD()
		{
			if (_activeState != null) {
				if (displayHintIcons) {
					_activeState.RefreshHintIcons();
				}
				else {
					_activeState.RefreshMouseModeHUD();
				}
			}
		}

	}
}
