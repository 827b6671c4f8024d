/*
 * Gives a LevelRoom one child object on the click-region layer, with trigger boxes covering the
 * room's RoomRegions. Pointer events over room space then reach the logic controller: enter and
 * exit set the hovered room, and clicks go to HandleMouseClick. Create reuses or makes the object
 * and parents it to the room. Start disables it without an owning room or outside mouse control,
 * and otherwise builds colliders if none exist yet.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using SYDATO.Game.Logic;

namespace SYDATO.Game
{
    public class RoomClickRegion : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
    {
        private const float zOffset = 0.1f;

        private const string GameObjectName = "RoomClickRegions";
        private const string IsWallTagName = "WallRegionTag";


        private LevelRoom ownerRoom;
        private LogicController logic;

        private bool hasColliders;

        /// <summary>
        /// Shared by all instances and created lazily. It is attached to wall-region colliders to
        /// mark them as walls.
        /// </summary>
        private static PhysicsMaterial2D isWallTagMaterial;


        private void Start()
        {
            logic = LogicController.Instance;

            if (ownerRoom == null)
                ownerRoom = GetComponentInParent<LevelRoom>();

            if (ownerRoom == null || !logic.IsMouseControlled)
            {
                gameObject.SetActive(false);
                return;
            }

            if (isWallTagMaterial == null)
                isWallTagMaterial = new PhysicsMaterial2D(IsWallTagName);

            if (!hasColliders)
                CreateColliders(this);
        }

        public void OnPointerEnter(PointerEventData evtData)
        {
            logic.SetHoveredRoom(ownerRoom);
        }

        public void OnPointerExit(PointerEventData evtData)
        {
            logic.SetHoveredRoom(null);
        }

        public void OnPointerClick(PointerEventData evtData)
        {
            // Clicks with a zero count are ignored.
            if (evtData.clickCount > 0)
            {
                logic.HandleMouseClick(evtData, null);
            }
        }


        public static RoomClickRegion Create(LevelRoom room, bool doCreateColliders = true)
        {
            if (room != null)
            {
                // Includes inactive children, so repeated Create calls reuse the existing region
                // instead of adding another.
                RoomClickRegion rcRegion = room.GetComponentInChildren<RoomClickRegion>(true);
                if (rcRegion == null)
                    rcRegion = new GameObject().AddComponent<RoomClickRegion>();

                rcRegion.ownerRoom = room;
                rcRegion.name = GameObjectName;
                rcRegion.gameObject.layer = LayerMask.NameToLayer(RegionHandler.ClickRegionLayerName);

                rcRegion.transform.SetParent(room.transform);
                // Sits at the room origin, pushed 0.1 along local z, and is moved first among the
                // room's children.
                rcRegion.transform.localPosition = new Vector3(0f, 0f, zOffset);
                rcRegion.transform.SetAsFirstSibling();

                // The hasColliders guard keeps a second call from stacking a second set of boxes.
                if (doCreateColliders && !rcRegion.hasColliders)
                    CreateColliders(rcRegion);

                return rcRegion;
            }
            return null;
        }

        static void CreateColliders(RoomClickRegion rcRegion)
        {
            if (rcRegion == null || rcRegion.ownerRoom == null)
                return;

            if (isWallTagMaterial == null)
                isWallTagMaterial = new PhysicsMaterial2D(IsWallTagName);

            GameObject go = rcRegion.gameObject;
            foreach (RoomRegion rr in rcRegion.ownerRoom.RoomRegions)
            {
                BoxCollider2D coll = go.AddComponent<BoxCollider2D>();
                coll.isTrigger = true;
                coll.size = rr.RegionRect.size;
                // A BoxCollider2D offset is the box centre, while the rect position is its corner.
                // A rect at (2,3) of size (4,2) gives offset (4,4).
                coll.offset = (coll.size / 2) + rr.RegionRect.position;
                if (rr.IsWall)
                    coll.sharedMaterial = isWallTagMaterial;
                // Set inside the loop, so a room with no regions stays false and Start tries
                // again.
                rcRegion.hasColliders = true;
            }
        }
    }
}
