/*
 * Gives a scene object its actor identity and exposes the actor's sibling brain and movement
 * components along with per-actor options. Awake caches both components, and Brain looks its
 * component up again if the cache is still empty. The hideout and noise queries read flags from
 * the parent entity and report false when there is no parent.
 */
using UnityEngine;
using SYDATO.Game.Logic;

namespace SYDATO.Game
{
    public class Actor : GameEntity
    {
        public const string ActorsLayerName = "Actors";
        public const string PlayerActorLayerName = "PlayerActor";

        #region Serializable Fields

        [Header("Actor Specific Settings")]
        [SerializeField]
        private bool _ignoreInPathFinding = false;

        [SerializeField]
        private bool _ignoreInNoiseManager = false;

        #endregion        

        private ActorBrain _brain = null;
        private ActorMovementBase _moveCtrl = null;

        protected override void Awake()
        {
            base.Awake();
            // Assigned after base.Awake has run, so this actor classification is what remains once
            // the base setup finishes.
            _class = ObjectClass.Actor;
            _brain = GetComponent<ActorBrain>();
            _moveCtrl = GetComponent<ActorMovementBase>();
        }

        protected override void Start()
        {
            base.Start();
        }

        #region Public Interface

        public bool HasBrain => this.Brain != null;

        /// <summary>
        /// Looks the component up again whenever the cached value is null, so reads before Awake,
        /// or after a brain is added later, still find it.
        /// </summary>
        public ActorBrain Brain
        {
            get
            {
                if (_brain == null)
                {
                    _brain = GetComponent<ActorBrain>();
                }
                return _brain;
            }
        }

        /// <summary>
        /// Unlike Brain, this is never looked up again and stays null before Awake or when the
        /// object has no movement component.
        /// </summary>
        public ActorMovementBase MoveController => _moveCtrl;

        public bool IsInHideOut
        {
            // True when the parent carries either of the two hideout flags.
            get { return ParentEntity && ParentEntity.GetFlagAny(EntityFlag.HideOut, EntityFlag.HideOutNeighbor); }
        }

        public bool IsNoiseBlocked
        {
            get { return ParentEntity && ParentEntity.GetFlag(EntityFlag.NoiseBlockingHideOut); }
        }

        public bool IgnoreInPathFinding { get => _ignoreInPathFinding; set => _ignoreInPathFinding = value; }

        public bool IgnoreInNoiseManager { get => _ignoreInNoiseManager; set => _ignoreInNoiseManager = value; }

        #endregion
    }
}
