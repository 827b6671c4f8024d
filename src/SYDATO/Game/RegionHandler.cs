/*
 * Marks colliders under a GameEntity as a click or hot region and keeps the GameObject on the
 * layer named after that type, so layer-masked raycasts can pick it out. Awake caches the logic
 * controller and collects child colliders; OnEnable syncs the layer and finds the parent entity.
 * Start deactivates the region when it has no entity, or under mouse control unless it only
 * provides info. IsInsideRegion tests points against the cached colliders, and Create builds a
 * ClickRegion or a plain handler under a given parent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using SYDATO.Core;
using SYDATO.Game.Logic;

namespace SYDATO.Game
{
	/// <summary>
	///  represents hot regions and interactive/click regions on a level room
	/// </summary>
	public class RegionHandler : MonoBehaviour
	{
        public enum RegionTypeTag
		{
			ClickRegion,
			HotRegion,
		}

        /// <summary>
        /// Layer names equal the enum names, so project layers with exactly these names must exist
        /// for SyncLayerToType and the camera's raycaster mask.
        /// </summary>
        public static readonly string ClickRegionLayerName = RegionTypeTag.ClickRegion.ToString();
        public static readonly string HotRegionLayerName = RegionTypeTag.HotRegion.ToString();


        const string SyncLayerToTypeMethodName = "SyncLayerToType";

		protected static readonly Color ClickRegionColor = new Color(1f, 1f, 0f, 0.3f);
		protected static readonly Color HotRegionColor = new Color(1f, 0f, 0f, 0.3f);
		protected static readonly Color InfoRegionColor = new Color(0.2f, 0.9f, 1f, 0.4f);


		[SerializeField] protected RegionTypeTag _regionType = RegionTypeTag.ClickRegion;
        [SerializeField] protected bool _infoProviderOnly;
		protected GameEntity _entity;
		protected LogicController logic;
		protected List<Collider2D> colliders;


		protected virtual void Awake()
		{
			logic = LogicController.Instance;

			RefreshInternal();
		}

		protected virtual void OnEnable()
		{
			SyncLayerToType();
			_entity = GetComponentInParent<GameEntity>();
		}

		protected virtual void Start()
		{
			// && binds before ||, so mouse control disables the region only when it is not
			// info-only.
			if (_entity == null || !_infoProviderOnly && logic.IsMouseControlled)
				gameObject.SetActive(false);
		}


		public virtual RegionTypeTag RegionType
		{
			get { return _regionType; }
		}

		public bool InfoProviderOnly
		{
			get { return _infoProviderOnly; }
			set {  _infoProviderOnly = value; }
		}

		public GameEntity Entity
		{
			get 
			{
				if (_entity == null)
					_entity = GetComponentInParent<GameEntity>();
				return _entity;
			}
		}


		/// <summary>
		/// Returns false while disabled. Only colliders collected in Awake or AddBoxCollider2D are
		/// tested.
		/// </summary>
		public bool IsInsideRegion(Vector2 pos)
		{
			if (isActiveAndEnabled)
			{
				foreach (Collider2D coll in colliders)
				{
					if (coll.OverlapPoint(pos))
						return true;
				}
            }
			return false;
		}

		public static RegionHandler Create(RegionTypeTag regionType, Transform parent)
		{
			// ClickRegion type gets the ClickRegion subclass; hot regions get a plain
			// RegionHandler.
			RegionHandler regionHandler = regionType == RegionTypeTag.ClickRegion ?
				 CoreUtils.QuickInstantiate<ClickRegion>(regionType.ToString(), parent) :
				 CoreUtils.QuickInstantiate<RegionHandler>(regionType.ToString(), parent);

            // The entity is read from the parent itself, not its ancestors, and replaces whatever
            // Awake found.
            regionHandler._entity = parent.GetComponent<GameEntity>();
			regionHandler._regionType = regionType;
			regionHandler.SyncLayerToType();
			return regionHandler;
		}

		public void AddBoxCollider2D(Vector2 offset, Vector2 size, bool trigger)
		{
            BoxCollider2D coll = gameObject.AddComponent<BoxCollider2D>();
			coll.isTrigger = trigger;
			coll.offset = offset;
			coll.size = size;

			// Re-collects colliders so IsInsideRegion sees the new box.
			RefreshInternal();
        }

		void RefreshInternal()
		{
            if (_entity == null)
                _entity = GetComponentInParent<GameEntity>();

			if (colliders == null)
				colliders = new List<Collider2D>();

            // Includes colliders on inactive children. The cached list is refilled in place.
            GetComponentsInChildren<Collider2D>(true, colliders);
        }

		void SyncLayerToType()
		{
			gameObject.layer = LayerMask.NameToLayer(
				_regionType == RegionTypeTag.HotRegion ? HotRegionLayerName : ClickRegionLayerName);
		}

		/// <summary>
		/// Waits until the end of the frame before applying the layer for the current type.
		/// </summary>
		IEnumerator SyncLayerToTypeCoroutine()
        {
            yield return new WaitForEndOfFrame();
            SyncLayerToType();
        }
    }
}
