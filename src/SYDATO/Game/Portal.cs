/*
 * A portal entity in a room, linked to a target portal. It exposes a travel cost, a direct-move
 * flag and the target portal's current room. It can lock or unlock both ends at once. AlignAnchors
 * gives each named actor's in, out and plain anchors one shared position on this portal.
 */
using UnityEngine;
using SYDATO.Core;
using SYDATO.Game.Logic;

namespace SYDATO.Game
{
	/// <summary>
	///  portal in a level room
	/// </summary>
	public class Portal : GameEntity
	{

        [Header("Portal Specific Settings")]
        [ReadOnly]
		[SerializeField] protected string _targetPortalName = "<UnnamedPortal>";
        [SerializeField] protected int _cost = 1000;
        [SerializeField] protected Portal _targetPortal;
        [SerializeField] protected bool _allowDirectMove;


        protected override void Awake()
        {
            base.Awake();
            // The object class is set after base.Awake, so it overrides whatever the base set.
            _class = ObjectClass.Portal;
        }

        public string TargetPortalName
		{
			get { return _targetPortalName; }
			set { _targetPortalName = value; }
		}

		public int Cost
		{
			get { return _cost; }
			set { _cost = value; }
		}

		public Portal TargetPortal
		{
			get { return _targetPortal; }
			set {  _targetPortal = value; }
		}

		/// <summary>
		/// Null when no target portal is linked.
		/// </summary>
		public LevelRoom TargetRoom => 
			_targetPortal != null ? _targetPortal.CurrentRoom : null;

		public bool AllowDirectMove
		{
			get { return _allowDirectMove; }
			set { _allowDirectMove = value; }
		}


		/// <summary>
		/// Only this portal and its direct target change; portals linked beyond the target are
		/// untouched.
		/// </summary>
		public void UnlockTwoWays()
		{
			IsLocked = false;
			if (_targetPortal != null)
				_targetPortal.IsLocked = false;
		}

		public void LockTwoWays()
		{
            IsLocked = true;
            if (_targetPortal != null)
                _targetPortal.IsLocked = true;
        }

		public void AlignAnchorsForAllActors()
		{
			// Names are passed literally to the anchor lookups.
			string[] fixedActorNames = new string[] { "woody", "neighbor", "olga", "mother" };
			AlignAnchors(fixedActorNames);
		}

		/// <summary>
		/// For each name, the in-anchor position wins. Without an in-anchor, the out-anchor is
		/// copied to the plain anchor. Null or empty names and a null or empty array are skipped.
		/// </summary>
		public void AlignAnchors(params string[] actorNames)
		{
			if (actorNames == null || actorNames.Length == 0)
				return;

			Anchor inAnchor, outAnchor, anchor;
			foreach(string n in actorNames)
			{
				if (!string.IsNullOrEmpty(n))
				{
					inAnchor = GetInAnchorByTargetName(n);
					outAnchor = GetOutAnchorByTargetName(n);
					anchor = GetAnchorByTargetName(n);
                    if (inAnchor != null)
					{
						if (outAnchor != null)
							outAnchor.Position = inAnchor.Position;
						if (anchor != null)
							anchor.Position = inAnchor.Position;
					}
                    else if (outAnchor != null && anchor != null)
						anchor.Position = outAnchor.Position;
				}
            }
		}

	}

}
