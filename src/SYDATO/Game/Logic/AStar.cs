using UnityEngine;
using SYDATO.Core;
using System;
using System.Collections.Generic;

namespace SYDATO.Game.Logic
{
    /// <summary>
    /// A* path generator
    /// </summary>
    public class AStar
    {
        private PriorityQueue<AStarNode> openQueue = new PriorityQueue<AStarNode>();
        private List<AStarNode> nodes = new List<AStarNode>();

        private Vector3 origin;
        private Vector3 destination;
        private Vector3 nodeSize;
        private int maxNodeCount;
        private LevelRoom room;
        private Actor actorEntity;

        public AStar(float width, float height, int maxNodeCount)
        {
            nodeSize = new Vector3(width, height);
            this.maxNodeCount = maxNodeCount;
        }

        /// <summary>
        /// Clear the current set of nodes
        /// </summary>
        public void Clear()
        {
            nodes.Clear();
            openQueue.Clear();
        }

        /// <summary>
        /// Compute a path from origin to destination in a given room.
        /// </summary>
        /// <param name="theRoom">The room we walk in.</param>
        /// <param name="theBrain">The actors brain which is following this path.</param>
		/// <param name="path">Resulting path as sequence of node positions (inclusive origin).</param>
        public bool Find(List<Vector3> path, LevelRoom theRoom, ActorBrain theBrain, Vector3 theOrigin, Vector3 theDestiantion)
        {
            origin = theOrigin;
            destination = theDestiantion;
            room = theRoom;
            actorEntity = theBrain.Entity as Actor;

            // we won't find a path from occupied points
            if (room.IsPositionOccupied(origin, nodeSize, actorEntity) || room.IsPositionOccupied(destination, nodeSize, actorEntity))
            {
                return false;
            }

            Clear();

            CreateNode(null, origin.x, origin.y);

            while (openQueue.Count() > 0)
            {
                AStarNode node = openQueue.Dequeue();

                if (Mathf.Abs(node.Position.x - destination.x) < nodeSize.x
                    && Mathf.Abs(node.Position.y - destination.y) < nodeSize.y)
                {
                    GeneratePath(path, node);
                    return true; // path found
                }

                GenerateSuccessors(node);
            }

            return false; // no path found
        }

        /// <summary>
        /// Starting at the destination node generate the path to origin from back to front
        /// </summary>
        /// <param name="path">The path to generate</param>
        /// <param name="destNode">The final node</param>
        private void GeneratePath(List<Vector3> path, AStarNode destNode)
        {
            path.Insert(0, destination);

            Vector3 lastPos = destination;

            for (AStarNode node = destNode; node != null; node = node.Parent)
            {
                var p = node.Parent;
                // Skip nodes that lie on a straight line between their neighbours
                if (p == null || ((lastPos.x != node.Position.x || lastPos.x != p.Position.x) && (lastPos.y != node.Position.y || lastPos.y != p.Position.y)))
                {
                    path.Insert(0, node.Position);
                    lastPos = node.Position;
                }
            }
        }

        private float GetDistance(Vector3 pos1, Vector3 pos2)
        {
            float dx = Mathf.Abs(pos2.x - pos1.x) * nodeSize.x;
            float dy = Mathf.Abs(pos2.y - pos1.y) * nodeSize.y;
            return dx + dy;
        }

        private AStarNode GetNode(Vector3 pos)
        {
            foreach (AStarNode n in nodes)
            {
                if (n.Position == pos)
                {
                    return n;
                }
            }
            return null;
        }

        private void CreateNode(AStarNode node, float posX, float posY)
        {
            Vector3 pos = new Vector3(posX, posY);

            if (room.IsPositionOccupied(pos, nodeSize, actorEntity))
            {
                // this is an invalid node which marks an obstacle
                return;
            }

            float g = node != null ? node.Length + GetDistance(node.Position, pos) : 0;
            float h = GetDistance(destination, pos);
            AStarNode n = GetNode(pos);

            if (n != null)
            {
                // it does already exist, lets see if we find a better way to get here
                if (g + h >= n.Length + n.Heuristic)
                {
                    return;
                }

                // queue a fresh entry so the heap order stays valid; the old entry keeps its cost
                nodes.Remove(n);
            }

            n = new AStarNode
            {
                Parent = node,
                Heuristic = h,
                Position = pos,
                Length = g
            };
            openQueue.Enqueue(n);
            nodes.Add(n);
        }

        /// <summary>
        /// Generator function: All possible cell add new nodes or update existing ones
        /// </summary>
        /// <param name="node"></param>
        private void GenerateSuccessors(AStarNode node)
        {
            if (nodes.Count >= maxNodeCount)
            {
                return;
            }

            CreateNode(node, node.Position.x, node.Position.y - nodeSize.y);
            CreateNode(node, node.Position.x, node.Position.y + nodeSize.y);
            CreateNode(node, node.Position.x - nodeSize.x, node.Position.y);
            CreateNode(node, node.Position.x + nodeSize.x, node.Position.y);
        }

        /// <summary>
        /// An AStarNode
        /// </summary>
        private class AStarNode : IComparable<AStarNode>
        {
            public float Length;
            public float Heuristic;
            public AStarNode Parent;
            public Vector3 Position = Vector3.zero;

            public int CompareTo(AStarNode other)
            {
                if (other == null)
                    return 1;
                if (Length + Heuristic < other.Length + other.Heuristic)
                    return -1;
                else if (Length + Heuristic == other.Length + other.Heuristic)
                    return 0;
                else return 1;
            }
        }
    }
}
