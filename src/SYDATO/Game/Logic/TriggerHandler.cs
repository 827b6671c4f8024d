using System.Collections.Generic;
using UnityEngine;



namespace SYDATO.Game.Logic
{
	/// <summary>
	/// TriggerWorld - trigger do handle different sort of triggers.
	/// Caches behavior for action enemies
	/// </summary>
	public sealed class TriggerHandler : MonoBehaviour
	{
		public const float TriggerDistanceThreshold = 0.3f;

		[SerializeField] private List<RuntimeTrigger> _runtimeTriggers;
		/** temporary list of triggers that should be walked t update ( asuming always (map)) to trigger */
		private List<RuntimeTrigger> _triggersToHandle;
		ITriggerSubject _mostRecentTriggeredSubject;
		[SerializeField]
		bool handleLegacyNoiseTriggers = true;

		[Header("Debugging")]
		[SerializeField] bool showDebugLabel = true;
		Color debugLabelColor = Color.red;
		int debugTextSize = 16;
		GUIStyle debugLabelStyle;
		
		ActorBrain thePlayerBrain;

		void Awake()
		{
			ClearRuntimeTriggers();
		}

		void Start()
		{
			_mostRecentTriggeredSubject = null;

			if (LogicController.HasInstance)
			{
				thePlayerBrain = LogicController.Instance.GetPlayer().Brain;
			}
		}

		public ITriggerSubject MostRecentTriggeredSubject
		{
			get { return _mostRecentTriggeredSubject; }
		}
		
		public void HandleLevelWasInitialized(LevelRoot level)
		{
			CreateRuntimeTriggersForLevel(level);
		}

		/// <summary>
		/// Check all triggers if any of them fell and handle the ones we should deal with
		/// </summary>
		public void PollTriggers(bool ignoreFightingActors = true)
		{
			ITriggerSubject source = null;

			// Check all runtimetriggers to see if any triggers have been fullfilled
			for (int i = _runtimeTriggers.Count - 1; i >= 0; i--)
			{
				var trigger = _runtimeTriggers[i];
				if (trigger == null) continue;

				var triggered = false;
				// Only one of these should be valid trigger objects
				source = trigger.TriggerSubject as LevelRoom;          // was is used. Performance hog on mobile. Replaced with as.
				if (source == null)
				{
					source = trigger.TriggerSubject as GameEntity;      // was is used. Performance hog on mobile. Replaced with as.
				}
				if (source != null)
				{
					triggered = ProbeTrigger(trigger.ActionActorBrain, source, trigger.Flags);
				}
				else if (handleLegacyNoiseTriggers && LogicController.Instance.TheNoiseManager.CurrentNoiseLevel >= trigger.NoiseLevel)
				{
					// NoiseTrigger
					triggered = ProbeTrigger(trigger.ActionActorBrain, null, trigger.Flags);
				}

				if (triggered)
				{
					_mostRecentTriggeredSubject = source;

					if (!trigger.GetFlag(TriggerFlag.NearObject) || !trigger.IsActive)
					{
						trigger.IsActive = true;
						RemoveAndAdd(_triggersToHandle, trigger);
					}
				}
				else if (trigger.GetFlag(TriggerFlag.NearObject) && _triggersToHandle.IndexOf(trigger) < 0)
				{
					trigger.IsActive = false;
				}

				if (triggered && !trigger.IsRepeating)
				{
					_runtimeTriggers.RemoveAt(i);
				}
			}

			// Handle all valid triggers
			for (int i = _triggersToHandle.Count - 1; i >= 0; i--)
			{
				var trigger = _triggersToHandle[i];

				// Every Trigger needs a behaviorqueue
				if (trigger != null && trigger.ActorBrain != null)
				{
					Command cmd = TriggerCommand.GetTriggerCommand(trigger.BehaviorName, trigger.TriggerSubject, trigger.Flags);
					if (!trigger.ActorBrain.HandleTriggerCommand(cmd))
						continue;
				}
				_triggersToHandle.RemoveAt(i);
			}
		}

		/** cause a trigger to occur! This is used for "bail", when an enemy sees the player run away */
		public void CauseTrigger(string triggerName, ActorBrain targetActorBrain, ITriggerSubject triggerSource)
		{
			RuntimeTrigger causeTrigger = new RuntimeTrigger(targetActorBrain, triggerName, TriggerFlag.Always, triggerSource);
			causeTrigger.ActionActorBrain = targetActorBrain;
			RemoveAndAdd(_triggersToHandle, causeTrigger);
		}

		void RemoveAndAdd(List<RuntimeTrigger> triggerList, RuntimeTrigger rtt)
		{
			int idx = triggerList.IndexOf(rtt);
			if (idx >= 0)
			{
				triggerList.RemoveAt(idx);
			}
			triggerList.Add(rtt);
		}

		/// <summary>
		/// Check the triggerlist for same trigger
		/// </summary>
		bool IsSameAlreadyInList(List<RuntimeTrigger> triggerList, RuntimeTrigger rtt)
		{
			if (_runtimeTriggers.IndexOf(rtt) > 0) return true;
			foreach (var t in _runtimeTriggers)
			{
				if (t.IsSame(rtt)) return true;
			}
			return false;
		}

		/// <summary>
		/// Probe if a trigger need to be activated.
		/// </summary>
		/// <param name="actionActorBrain">action actor the one that handles the trigger. Cannot be null</param>
		/// <param name="source">trigger source. level.room/gameEntity. Can be null for noise trigger</param>
		/// <param name="conditions">Triggerflags with the conditions</param>
		bool ProbeTrigger(ActorBrain actionActorBrain, ITriggerSubject source, TriggerFlag conditions)
		{
			if (actionActorBrain == null) return false;
			LevelRoom room = null;
			GameEntity nearObject = null;

			// RoomTriggers:: ObjectTriggers/Noise Triggers:
			room = source as LevelRoom;     // was: is performance hog on mobile, so replaced with as
			if (room == null)
			{
				// Spaecific _roomObject? or noise level or so.
				nearObject = source as GameEntity;      // was: is performance hog on mobile, so replaced with as
				if (nearObject != null)
				{
					if (nearObject.IsActiveInWorld)
					{
						room = nearObject.CurrentRoom;
					}
					else
					{
						nearObject = null;      // for check precedence with null.
					}
				}
			}

			if (actionActorBrain.Entity.IsHidden || (room == null && source != null)) return false;
			if (actionActorBrain.Entity.IsActiveInWorld == false) return false;
			if (nearObject != null && nearObject.IsHidden) return false;

			if (conditions.HasFlag(TriggerFlag.Always))
			{
				return true;
			}

			if (conditions.HasFlag(TriggerFlag.InSameHouse))
			{
				return true;
			}

			if (conditions.HasFlag(TriggerFlag.InSameRoom))
			{
				return room == actionActorBrain.CurrentRoom;
			}

			if (conditions.HasFlag(TriggerFlag.NearObject))
			{

				// ObjectTriggers/NoiseTriggers:: ignoreActor.
				if (nearObject != null)
				{
					if (room == actionActorBrain.CurrentRoom)
					{
						// Assuming we stand at the total bottom
						Vector3 sourcePosition = actionActorBrain.Entity.Position;
						if (Mathf.Approximately(sourcePosition.y, room.RoomPath.Begin.y))
						{
							var anchorPostion = nearObject.GetAnchorOrEntityPositionByTargetName(actionActorBrain.Entity.WorldObjectName);
							return (Mathf.Abs(sourcePosition.x - anchorPostion.x)) < TriggerDistanceThreshold;
						}
					}
				}
			}
			return false;
		}

		/** Initialize all runtime triggers for the level */

		void ClearRuntimeTriggers()
		{
			_mostRecentTriggeredSubject = null;
			if (_runtimeTriggers == null) {
				_runtimeTriggers = new List<RuntimeTrigger>();
			} else {
				_runtimeTriggers.Clear();
			}
			if (_triggersToHandle == null) {
				_triggersToHandle = new List<RuntimeTrigger>();
			} else {
				_triggersToHandle.Clear();
			}
		}

		void CreateRuntimeTriggersForLevel(LevelRoot level)
		{
			if (level == null) return;
			// Go throug all actorsbrains that are children of Level Root, this includes GameEntities which also have an ActorBrain
			ActorBrain[] actorBrainArray = level.gameObject.GetComponentsInChildren<ActorBrain>(true);
			for (int i = 0; i < actorBrainArray.Length; i++)
			{
				List<RuntimeTrigger> rtl = CreateRuntimeTriggersForActor(actorBrainArray[i]);
				if (rtl == null) continue;
				foreach (RuntimeTrigger rt in rtl)
				{
					if (IsSameAlreadyInList(_runtimeTriggers, rt))
					{
						continue;
					}
					_runtimeTriggers.Add(rt);
				}
			}
		}

		List<RuntimeTrigger> CreateRuntimeTriggersForActor(ActorBrain theBrain)
		{
			LogicController lc = LogicController.Instance;
			if (theBrain == null || theBrain.Triggers == null || theBrain.Triggers.Count == 0 || lc == null || lc.IsCurrentLevelInitialized == false)
			{
				return null;
			}

			List<RuntimeTrigger> listOfRuntimeTriggers = new List<RuntimeTrigger>();

			foreach (var trigger in theBrain.Triggers) {
				if (trigger is ObjectTrigger) {
					foreach (var triggerObject in (trigger as ObjectTrigger).TriggerObjectNames)
					{
						ITriggerSubject triggerObjectSubject = lc.GetRoomByName(triggerObject);
						if (triggerObjectSubject == null) triggerObjectSubject = lc.GetItemByName(triggerObject);
						if (triggerObjectSubject == null) triggerObjectSubject = lc.GetEntityByName(triggerObject);

						if (triggerObjectSubject != null)
						{
							RuntimeTrigger rt = new RuntimeTrigger(theBrain, trigger.BehaviorName, trigger.Flags, triggerObjectSubject);
							if (!string.IsNullOrEmpty(trigger.ActionActorName)) {
								rt.ActionActorBrain = lc.GetActorBrainByName(trigger.ActionActorName);
							}
							rt.IsRepeating = trigger.IsRepeating;
							listOfRuntimeTriggers.Add(rt);
						}
					} // triggerObjectNames
				}
				// NoiseTrigger:
				else if (trigger is NoiseTrigger) {
					RuntimeTrigger rt = new RuntimeTrigger(theBrain, trigger.BehaviorName, trigger.Flags);
					if (!string.IsNullOrEmpty(trigger.ActionActorName))
					{
						rt.ActionActorBrain = lc.GetActorBrainByName(trigger.ActionActorName);
					}
					rt.IsRepeating = trigger.IsRepeating;
					rt.NoiseLevel = (trigger as NoiseTrigger).NoiseLevel;
					listOfRuntimeTriggers.Add(rt);
				}
			}
			return listOfRuntimeTriggers;
		}

	}
}
