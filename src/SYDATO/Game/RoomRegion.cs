using System.Collections.Generic;
using UnityEngine;

namespace SYDATO.Game
{
    [System.Serializable]
    public class RoomRegion
    {
        #region Public Interface

        /// <summary>
        /// Creates a RoomRegion from a position and a size packed in to a Vector3.
        /// RegionRect is never rotated, so no need for a third dimension.
        /// </summary>
        public RoomRegion(Vector3 position, Vector3 size)
        {
            _regionRect.position = position;
            _regionRect.size = size;
            _anchor = Vector3.zero;
        }

        // readonly props
        public Rect RegionRect { get { return _regionRect; } }

        public Vector3 AnchorPosition {
            get { return _anchor; }
            set { _anchor = value; }
        }

        // RoomRegions can be WallRegions
        public bool IsWall = false;

        // allowed entities can be null  
        public List<GameEntity> AllowedEntities  { get { return _allowedEntities; } }


        #endregion

        #region internal data

        [SerializeField] Rect _regionRect;
        [SerializeField] Vector3 _anchor;
        [SerializeField] List<GameEntity> _allowedEntities;

        #endregion
    }
}
