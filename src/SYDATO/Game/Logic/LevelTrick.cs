/*
 * Holds the serialized setup of an entity action and its time-based translations. The editor fills
 * the name fields, and EntityActionHandler.SetRuntimeReferencesForActions turns those names into
 * brains and animations and passes them in through SetRuntimeReferences, so the runtime properties
 * stay null until that call. AddTranslation and AddTrickReference create their lists on first use.
 * ActionTranslation keeps times in seconds and converts them to logic ticks each time they are
 * read. The two ReorderableArray subclasses give the Unity editor reorderable list types for
 * tricks and translations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Malee;
using SYDATO.Core;

namespace SYDATO.Game.Logic
{
    /// <summary>
    /// Array that shows LevelTricks as a nice list in the Unity Editor using Malees ReoderableArray
    /// </summary>
    [Serializable]
    public class LevelTrickArray : ReorderableArray<LevelTrick> { }

    /// <summary>
    /// Array that shows ActionTranslations as a nice list in the Unity Editor using Malees ReoderableArray
    /// </summary>
    [Serializable]
    public class ActionTranslationArray : ReorderableArray<ActionTranslation> { }

    /// <summary>
    /// A translation defines that a game object is moved from one position to another.
    /// </summary>
    [Serializable]
    public class ActionTranslation
    {
        /// <summary>
        /// May be used to preview the arithmetically calculated waypoints
        /// </summary>
        public bool TranslateObject = true;

        /// <summary>
        /// Destination reach after the translation is done
        /// </summary>
        public Vector3 Destination;

        /// <summary>
        /// Converted on every read, so LogicController.Instance must exist and the result follows
        /// its current conversion of seconds to ticks.
        /// </summary>
        public int StartTick {
            get
            {
                return LogicController.Instance.ConvertSecondsToLogicTicks(StartTime);
            }
        }
        /// <summary>
        /// Uses the same on-demand conversion as StartTick, here applied to EndTime.
        /// </summary>
        public int EndTick {
            get
            {
                return LogicController.Instance.ConvertSecondsToLogicTicks(EndTime);
            }
        }

        /// <summary>
        /// The time to start the translation in seconds
        /// </summary>
        public float StartTime = 0f;

        /// <summary>
        /// The time to end the translation in seconds
        /// </summary>
        public float EndTime = 0f;

        /// <summary>
        /// Marked NonSerialized, so a translation loaded from serialized data has no owner until
        /// one is assigned; AddTranslation and both constructors set it.
        /// </summary>
        [NonSerialized]
        private EntityAction _owner = null;
        public EntityAction Owner {
            get {
                return _owner;
            }
            set {
                _owner = value;
            }
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="dest">destination to reach when the translation is done</param>
        /// <param name="beginTime">time when to begin the translation</param>
        /// <param name="endTime">time when to end the translation</param>
        /// <param name="translate">whether to actually do the translation or not (mostly for developert preview use</param>
        /// <param name="owner">The owner of the translation which initiated it</param>
        public ActionTranslation(Vector3 dest, float beginTime, float endTime, bool translate, EntityAction owner)
        {
            Destination = dest;
            StartTime = beginTime;
            EndTime = endTime;
            _owner = owner;
            TranslateObject = translate;
        }

        /// <summary>
        /// Create an ActionTranslation as a copy of another one
        /// </summary>
        /// <param name="src">source to copy from</param>
        public ActionTranslation(ActionTranslation src)
        {
            // The copy shares the source's owner reference. Destination is a Vector3 struct, so it
            // is copied by value.
            Destination = src.Destination;
            StartTime = src.StartTime;
            EndTime = src.EndTime;
            TranslateObject = src.TranslateObject;
            _owner = src.Owner;
        }
    }

    /// <summary>
    /// Lookups by name in EntityActionHandler compare ActionName case-insensitively and skip
    /// entries whose name is null or empty.
    /// </summary>
    [Serializable]
    public sealed class EntityAction
    {
        /// <summary>
        /// Defaults to -1 when the name-only constructor is used; AnimationLength also uses -1 when
        /// neither animation is resolved.
        /// </summary>
        [SerializeField]
        private float _duration = -1;

        [Header("Action Core Setup")]
        [SerializeField]
        private string _actionName;

        [SerializeField]
        private int _noiseLevel;

        /// <summary>
        /// Indicates when to trigger tricks: only when the actor can hear the sound? or always?
        /// </summary>
        [SerializeField]
        private bool _triggerAlways;

        /// <summary>
        /// Resolved against the owning entity's AnimSet, and only when the name is not empty.
        /// </summary>
        [Header("Entity Anims for Action")]
        [SerializeField]
        private string _objectAnimName;
        [SerializeField]
        private string _objectNextAnimName;

        /// <summary>
        /// Resolved through LogicController.GetActorByName. The resolved actor's brain becomes
        /// ActorBrain, which EntityActionHandler.Add uses together with ActionName to replace an
        /// existing entry.
        /// </summary>
        [Header("Actor Setup for Action")]
        [SerializeField]
        private string _actorName;
        [SerializeField]
        private string _actorAnimName;
        [SerializeField]
        private string _actorNextAnimName;

        [Header("Trigger Setup (triggered at Action Finish)")]
        [SerializeField]
        private string _behaviorName;
        /// <summary>
        /// Resolved to BehaviorActorBrain only when this name is not empty; otherwise that brain is
        /// set to null.
        /// </summary>
        [SerializeField]
        private string _behaviorActorName;
        /// <summary>
        /// Public so that EntityActionHandler.GetFirstTrickForAction can read it directly. It stays
        /// null until AddTrickReference first adds a trick.
        /// </summary>
        [SerializeField]
        [Space]
        [Reorderable]
        public LevelTrickArray _levelTricks = null;

        /// <summary>
        /// Null until AddTranslation creates it, so Translations can return null.
        /// </summary>
        [SerializeField]
        private List<ActionTranslation> _translations = null;

        /// <summary>
        /// These private fields have no SerializeField attribute, so Unity does not save them. They
        /// are filled only through SetRuntimeReferences or the property setters.
        /// </summary>
        private ActorBrain _actorBrain = null;
        private ActorBrain _behaviorActorBrain = null;
        private EntityAnimation _objectAnim = null;
        private EntityAnimation _objectNextAnim = null;
        private EntityAnimation _actorAnim = null;
        private EntityAnimation _actorNextAnim = null;
        private EntityActionHandler _handler = null;

        public EntityAction(string name)
        {
            _actionName = name;
        }

        /// <summary>
        /// The parameter order differs from the field order: the object animation, the actor
        /// animation, the object next-animation and the actor next-animation are passed in turn.
        /// </summary>
        public EntityAction(string name, string actorName, string animName, string actorAnimName, string nextAnimName, string actorNextAnimName, string behaviorName, string behaviorActor, bool trigAlways, float duration, int noiseLevel)
        {
            _actionName = name;
            _actorName = actorName;
            _objectAnimName = animName;
            _objectNextAnimName = nextAnimName;
            _actorAnimName = actorAnimName;
            _actorNextAnimName = actorNextAnimName;
            _behaviorName = behaviorName;
            _behaviorActorName = behaviorActor;
            _triggerAlways = trigAlways;
            _noiseLevel = noiseLevel;
            _duration = duration;
        }

        public string ActionName { get { return _actionName; } }

        public string ActorName { get { return _actorName; } }
        
        public string ObjectAnimName { get { return _objectAnimName; } }

        public string ObjectNextAnimName { get { return _objectNextAnimName; } }
        
        public string ActorAnimName { get { return _actorAnimName; } }
        
        public string ActorNextAnimName { get { return _actorNextAnimName; } }

        public string BehaviorName { get { return _behaviorName; } }
        
        public string BehaviorActorName { get { return _behaviorActorName; } }

        /// <summary>
        /// Returns the longer of the two lengths when both animations are resolved. If only one is
        /// resolved, its length is returned, and -1 means neither is. For example, with only the
        /// object animation at 2.5, the result is 2.5.
        /// </summary>
        public float AnimationLength
        {
            get
            {
                if (_objectAnim != null && _actorAnim != null)
                {
                    return EntityAnimation.GetLongestAnimLength(_objectAnim, _actorAnim);
                }
                else if (_objectAnim != null)
                {
                    return _objectAnim.Length;
                }
                else if (_actorAnim != null)
                {
                    return _actorAnim.Length;
                }
                return -1f;
            }
        }

        public float Duration { get { return _duration; } set { _duration = value; } }

        public int NoiseLevel { get { return _noiseLevel; } set { _noiseLevel = value; } }

        public bool TriggerAlways { get { return _triggerAlways; } set { _triggerAlways = value; } }

        public EntityAnimation ObjectAnim { get { return _objectAnim; } set { _objectAnim = value; } }

        public EntityAnimation ObjectNextAnim { get { return _objectNextAnim; } set { _objectNextAnim = value; } }

        public ActorBrain ActorBrain { get { return _actorBrain; } set { _actorBrain = value; } }

        public EntityAnimation ActorAnim { get { return _actorAnim; } set { _actorAnim = value; } }

        public EntityAnimation ActorNextAnim { get { return _actorNextAnim; } set { _actorNextAnim = value; } }

        public ActorBrain BehaviorActorBrain { get { return _behaviorActorBrain; } set { _behaviorActorBrain = value; } }

        public LevelTrickArray Tricks
        {
            get
            {
                return _levelTricks;
            }
        }

        public List<ActionTranslation> Translations
        {
            get
            {
                return _translations;
            }
        }

        public EntityActionHandler Handler
        {
            get
            {
                return _handler;
            }
        }

        /// <summary>
        /// Overwrites every runtime reference, including with null, so a name that no longer
        /// resolves clears the earlier value.
        /// </summary>
        public void SetRuntimeReferences(ActorBrain actBrain, EntityAnimation objAnim, EntityAnimation objNextAnim, EntityAnimation actAnim, EntityAnimation actNextAnim, ActorBrain behActBrain, EntityActionHandler handler)
        {
            _actorBrain = actBrain;
            _objectAnim = objAnim;
            _objectNextAnim = objNextAnim;
            _actorAnim = actAnim;
            _actorNextAnim = actNextAnim;
            _behaviorActorBrain = behActBrain;
            _handler = handler;
        }

        /// <summary>
        /// For example, "dog" and "shuffle" give "dog_shuffle". A null or empty actor name returns
        /// the action name unchanged.
        /// </summary>
        public static string CreateActorActionName(string actorName, string actionName)
        {
            if (!string.IsNullOrEmpty(actorName))
            {
                return actorName + "_" + actionName;
            }
            else
            {
                return actionName;
            }
        }

        /// <summary>
        /// Copies the values from src but not its owner; the new translation is owned by this
        /// action.
        /// </summary>
        public void AddTranslation(ActionTranslation src)
        {
            AddTranslation(src.Destination, src.StartTime, src.EndTime, src.TranslateObject);
        }

        public void AddTranslation(Vector3 destination, float startTime, float endTime, bool translateObject)
        {
            if (_translations == null)
            {
                _translations = new List<ActionTranslation>();
            }

            ActionTranslation theTransl = new ActionTranslation(destination, startTime, endTime, translateObject, this);
            _translations.Add(theTransl);
        }

        public void ClearTranslations()
        {
            if (_translations != null)
            {
                _translations.Clear();
            }
        }

        /// <summary>
        /// Merges instead of duplicating. A trick found by IndexOf, or else by the same name and
        /// start time, takes over the incoming laugh level, jingle flag and start time, and the
        /// stored instance is returned. Only tricks with no match are added, and a null input
        /// returns null. Callers should keep the returned instance.
        /// </summary>
        public LevelTrick AddTrickReference(LevelTrick lvlTrick)
        {
            if (lvlTrick == null)
            {
                return null;
            }

            if (_levelTricks == null)
            {
                _levelTricks = new LevelTrickArray();
            }

            int idx = _levelTricks.IndexOf(lvlTrick);
            LevelTrick existingTrick = idx >= 0 ? _levelTricks[idx] : null;

            if (existingTrick == null)
            {
                // The stored trick's StartTime is cast to int before it is compared with the
                // incoming start time, and names are matched case-insensitively.
                existingTrick = Enumerable.FirstOrDefault(_levelTricks, tr => (int)tr.StartTime == lvlTrick.StartTime && tr.TrickName.EqualsIgnoreCase(lvlTrick.TrickName));
            }

            if (existingTrick != null)
            {
                existingTrick.LaughLevel = lvlTrick.LaughLevel;
                existingTrick.PlayJingle = lvlTrick.PlayJingle;
                existingTrick.StartTime = lvlTrick.StartTime;
                return existingTrick;
            }
            else
            {
                _levelTricks.Add(lvlTrick);
                return lvlTrick;
            }
        }
    }
}
