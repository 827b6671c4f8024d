using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SYDATO.Game.Logic {
	public class Dijkstra {

		Vector3 destPos = Vector3.zero;							// destination position (room visit) 
		bool stopAtDoor = false;											// stop path-finding on entering target room or continue 
		LevelRoom destRoom = null;										// if visit stops goal, save room here
		string entityName = string.Empty;							// target entity name that must be visited, optional

		List<DijkstraNode> openList = new List<DijkstraNode>();	// nodes that have been found, but not visited
		List<DijkstraNode> closedList = new List<DijkstraNode>();	// where already visited or updated nodes go into


		// searches for shortest path from from entity location (name = !null) or room center (name == !null) to the destination room, visiting a name entity if specified
		// return the found room path in the order of roomSource -> roomDest
		public List<LevelRoom> Find(GameEntity entity, LevelRoom room, Vector3 pos)
		{
			destRoom = room;
			destPos = pos;
			stopAtDoor = false;
			entityName = entity.WorldObjectName;

			return FindIntern(entity.transform.position, entity.CurrentRoom);
		}

		// searches for shortest path from source room to destination room, visiting a name entity if specified
		// return the found room path in the order of roomSource -> roomDest
		public List<LevelRoom> Find(GameEntity entity, LevelRoom room)
		{
			destRoom = room;
			stopAtDoor = true;
			entityName = entity.WorldObjectName;

			return FindIntern(entity.transform.position, entity.CurrentRoom);
		}

		// searches for shortest path from from entity location (name = !null) or room center (name == !null) to the destination room, visiting a name entity if specified
		// return the found room path in the order of roomSource -> roomDest
		public List<LevelRoom> Find(string name, LevelRoom oriRoom, LevelRoom room)
		{
			destRoom = room;
			stopAtDoor = true;
			entityName = name;

			return FindIntern(Vector3.zero, oriRoom);
		}

		private void GenerateSuccessors(DijkstraNode node)
		{
			if (node.Room == null) {
				return; // A search path is not set correctly !
			}

			var portals = node.Room.GetPortals(true);
			foreach (var portal in portals) {
				var targetPortal = portal.TargetPortal;

				if(targetPortal == null)
					continue;

				var targetRoom = portal.TargetRoom;

				if (!targetPortal.IsActiveInWorld || !portal.IsActiveInWorld)
					continue;
		
				// get the positions of the doors with respect to the target it trying to find
				Vector3 doorPos = targetPortal.GetAnchorOrEntityPositionByTargetName(entityName);
				Vector3 portalPos = portal.GetAnchorOrEntityPositionByTargetName(entityName);

				// calc costs
				var costs = portal.Cost + Vector3.Distance(node.Position, doorPos);

				// if searching source to dest, take into account costs x of current room to dest
				if (!stopAtDoor && targetRoom == destRoom) {
					costs += Vector3.Distance(portalPos, destPos);
				}

				// Create a successor node ...
				DijkstraNode succ = FindNode(targetRoom);
				
				if (succ != null) {
					// found open or closed with current room ...
					if (succ.Costs > costs + node.Costs) {
						succ.Costs = costs + node.Costs;
						
						succ.Parent = node;
						succ.Position = portalPos;
					
						CloseNode(succ);
						OpenNode(succ);
					}
				}
				else {
					succ = NewNode(node, portalPos, targetRoom, costs);
					OpenNode(succ);
					closedList.Add(succ);
				}
			}
		}

		void Clear()
		{
			openList.Clear();
			closedList.Clear();
		}

		List<LevelRoom> FindIntern(Vector3 pos, LevelRoom oriRoom)
		{
			DijkstraNode current = NewNode(null, pos, oriRoom, 0);

			List<LevelRoom> path = new List<LevelRoom>();

			OpenNode(current);
			closedList.Add(current);

			while (openList.Count > 0) {
				current =  PopOpen();

				if (current.Room == destRoom) {
					path = GeneratePath(current);
				}
				else {
					GenerateSuccessors(current);
				}
			}

			Clear();

			return path;
		}

		List<LevelRoom> GeneratePath(DijkstraNode node)
		{
			List<LevelRoom> path = new List<LevelRoom>();

			while(node != null) {
				path.Insert(0, node.Room);
				node = node.Parent;
			}

			return path;
		}

		DijkstraNode PopOpen()
		{
			var node = openList[0];

			openList.RemoveAt(0);
			return node;
		}

		DijkstraNode NewNode(DijkstraNode par, Vector3 pos, LevelRoom room, float costs)
		{
			DijkstraNode newNode = new DijkstraNode();

			newNode.Parent = par;
			newNode.Position = pos;
			newNode.Room = room;
			newNode.Costs = (par != null) ? par.Costs + costs : costs;

			return newNode;
		}

		void OpenNode (DijkstraNode node)
		{
			openList.Add(node);
		}

		void CloseNode (DijkstraNode node)
		{
			if (node != null) {
				openList.Remove(node);
			}
		}

		DijkstraNode FindNode (LevelRoom room)
		{
			return closedList.FirstOrDefault (n => n.Room == room);
		}

		class DijkstraNode {
			public DijkstraNode Parent;
			public Vector3 Position = Vector3.zero;
			public float Costs;
			public LevelRoom Room;
		}
	}
}
