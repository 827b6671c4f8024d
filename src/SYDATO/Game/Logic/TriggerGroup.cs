/*
 * Defines trigger data. TriggerBase and its NoiseTrigger and ObjectTrigger subclasses are
 * ScriptableObject assets that hold a behavior name, an optional action actor name, condition
 * flags and a repeat option. RuntimeTrigger is the plain per-level form that TriggerHandler builds
 * from them: one for each resolved object name of an ObjectTrigger and one for each NoiseTrigger.
 * It carries the resolved actor brains, the subject and the noise level. Each Initialize sets its
 * fields and returns the same instance, so calls can be chained.
 */
using System;
using System.Linq;
using UnityEngine;
using SYDATO.Core;

namespace SYDATO.Game.Logic
{
	/// <summary>
	/// TriggerHandler copies the noise level into RuntimeTrigger.NoiseLevel and can fire the
	/// trigger once the current noise reaches it.
	/// </summary>
	[Serializable]
	public class NoiseTrigger:TriggerBase {
		[SerializeField] protected int _noiseLevel = 0;
		public NoiseTrigger Initialize(string behavior, string actionActorName, TriggerFlag contitionFlags, bool repeat, int noise)
		{
			base.Initialize(behavior, actionActorName, contitionFlags, repeat);
			_noiseLevel = noise;
			return this;
		}
		public int NoiseLevel {get {return _noiseLevel;}}
	}

	[Serializable]
	public class ObjectTrigger:TriggerBase {
		[SerializeField] protected System.Collections.Generic.List<string> _triggerObjectNames;		// Game/Level.TriggerGroups / Actor

		public System.Collections.Generic.List<string> TriggerObjectNames {get {return _triggerObjectNames;}}
		/// <summary>
		/// True only when there are two or more names.
		/// </summary>
		public bool HasMultiTriggerObjects {get {return (_triggerObjectNames != null && _triggerObjectNames.Count > 1);}}

		/// <summary>
		/// Repeated calls add names instead of replacing them. A name that is already present in
		/// another letter case is skipped, so "Door" then "door" keeps one entry.
		/// </summary>
		public ObjectTrigger Initialize(string behavior, string actionActor, TriggerFlag flags, bool repeat, string triggerWorldObject)
		{
			base.Initialize(behavior, actionActor, flags, repeat);
			if (_triggerObjectNames == null) {
				_triggerObjectNames = new System.Collections.Generic.List<string>();
			}
			if (!_triggerObjectNames.Contains(triggerWorldObject, StringComparer.OrdinalIgnoreCase)) {
				_triggerObjectNames.Add(triggerWorldObject);
			}
			return this;
		}
	}

	[Serializable]
	public sealed class RuntimeTrigger {
		public string BehaviorName;     // deprecated: use Key from behavior instead == json name unique ID, sans.bind
		public ActorBrain ActorBrain;
		public ActorBrain ActionActorBrain;
		public ITriggerSubject TriggerSubject;
		public int NoiseLevel;
		TriggerFlag _flags;
		public bool IsActive;
		public bool IsRepeating;

		/// <summary>
		/// Without an action brain, the owning brain also acts on the trigger.
		/// </summary>
		public RuntimeTrigger(ActorBrain actorBrain, string behavior, TriggerFlag flags, ActorBrain actionActorBrain = null) {
			BehaviorName = behavior;
			ActorBrain = actorBrain;
			if (actionActorBrain == null) {
				ActionActorBrain = ActorBrain;
			} else {
				ActionActorBrain = actionActorBrain;
			}
			_flags = flags;
		}

		public RuntimeTrigger(ActorBrain actorBrain, string behavior, TriggerFlag flags, ITriggerSubject subject, ActorBrain actionActorBrain = null) :
			this(actorBrain, behavior, flags, actionActorBrain) {
			TriggerSubject = subject;
		}

		public RuntimeTrigger(ActorBrain actorBrain, string behavior, TriggerFlag flags, int noiseLevel, ActorBrain actionActorBrain = null) :
			this(actorBrain, behavior, flags, actionActorBrain) {
			NoiseLevel = noiseLevel;
		}
		public TriggerFlag Flags {
			get {return _flags;}
		}
		/// <summary>
		/// True when any bit of the given mask is set, so a combined mask asks for at least one of
		/// its flags, not all of them.
		/// </summary>
		public bool GetFlag(TriggerFlag flag) {
			return ((_flags & flag) != 0);
		}
		/// <summary>
		/// Compares every field except IsActive; the brains and the subject must be the same
		/// references.
		/// </summary>
		public bool IsSame(RuntimeTrigger other) {
			if (IsRepeating != other.IsRepeating) return false;
			if (NoiseLevel != other.NoiseLevel) return false;
			if (_flags != other._flags) return false;
			if (ActorBrain != other.ActorBrain) return false;
			if (ActionActorBrain != other.ActionActorBrain) return false;
			if (TriggerSubject != other.TriggerSubject) return false;
			if (!BehaviorName.EqualsIgnoreCase(other.BehaviorName)) return false;
			return true;
		}
	}

	public abstract class TriggerBase:ScriptableObject {
		[SerializeField] protected string _behaviorName = "<UnnamedBehavior>";		// json file name, but is search key in behaviour.triggerList
		[SerializeField] protected string _actionActorName = string.Empty;
		[SerializeField] protected bool _isRepeating = false;
		[SerializeField, EnumMask(false)] protected TriggerFlag _flags = TriggerFlag.Never;

		public TriggerBase Initialize(string behavior, string actionActor, TriggerFlag flags, bool repeat)
		{
			_behaviorName = behavior;
			_actionActorName = actionActor;
			_flags = flags;
			_isRepeating = repeat;
			return this;
		}
		public string BehaviorName {get {return _behaviorName;}}
		public string ActionActorName {get {return _actionActorName;}}
		public bool IsRepeating {get {return _isRepeating;}}
		/// <summary>
		/// An auto-property without SerializeField, so Unity does not save it with the asset.
		/// </summary>
		public bool IsActive { get; set; } = false;
		public TriggerFlag Flags {
			get {return _flags;}
		}
		public bool GetFlag(TriggerFlag flag) {
			return ((_flags & flag) != 0);
		}
	}
}
