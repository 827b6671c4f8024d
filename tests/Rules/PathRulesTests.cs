/*
 * Sets up rooms, portals and actors as GameObjects and checks both path finders. Room places a
 * LevelRoom on the x axis, Put parents a named entity under a room, and Door links a pair of
 * portals both ways with one cost. Dijkstra returns the rooms from start to goal, and AStar fills
 * a list of positions inside one room and reports whether it found a way.
 */
using System.Collections.Generic;
using SYDATO.Game;
using SYDATO.Game.Logic;
using UnityEngine;
using Xunit;

namespace Game.Tests.Rules
{
    // Path finding as the move jobs use it: Dijkstra over the rooms' portal graph, A* on a grid inside a room.
    public class PathRulesTests
    {
        public PathRulesTests()
        {
            Host.Reset();
        }

        static LevelRoom Room(string name, float x)
        {
            var go = new GameObject(name);
            go.transform.position = new Vector3(x, 0f);
            var room = go.AddComponent<LevelRoom>();
            room.RoomName = name;
            return room;
        }

        static T Put<T>(LevelRoom room, string name, Vector3 pos) where T : GameEntity
        {
            var go = new GameObject(name);
            go.transform.SetParent(room.transform);
            go.transform.position = pos;
            var entity = go.AddComponent<T>();
            entity.WorldObjectName = name;
            return entity;
        }

        /// <summary>
        /// Both portals get the same cost, so a door costs the same either way; the default 1000
        /// makes each ordinary door far cheaper than the 100000 shortcut.
        /// </summary>
        static Portal Door(LevelRoom from, float fromX, LevelRoom to, float toX, int cost = 1000)
        {
            var there = Put<Portal>(from, from.RoomName + "/door_" + to.RoomName, new Vector3(fromX, 0f));
            var back = Put<Portal>(to, to.RoomName + "/door_" + from.RoomName, new Vector3(toX, 0f));
            there.TargetPortal = back;
            back.TargetPortal = there;
            there.Cost = back.Cost = cost;
            return there;
        }

        [Fact]
        public void DijkstraTakesTheCheaperWayOverMoreRooms()
        {
            LevelRoom a = Room("a", 0f), b = Room("b", 2000f), c = Room("c", 4000f);
            Door(a, 900f, b, 1100f);
            Door(b, 2900f, c, 3100f);
            // The direct door costs 100000, against 1000 + 1000 through b, so the way over three
            // rooms wins in both directions.
            Door(a, 100f, c, 4900f, 100000);

            Assert.Equal(new[] { a, b, c }, new Dijkstra().Find("woody", a, c));
            Assert.Equal(new[] { c, b, a }, new Dijkstra().Find("woody", c, a));
        }

        [Fact]
        public void DijkstraSkipsInactiveDoorsAndFindsNoWayWithout()
        {
            LevelRoom a = Room("a", 0f), b = Room("b", 2000f), c = Room("c", 4000f);
            Door(a, 900f, b, 1100f);
            var bc = Door(b, 2900f, c, 3100f);
            Door(a, 100f, c, 4900f, 100000);
            // Switching off the b side of the b to c door leaves only the costly direct door from
            // a to c.
            bc.IsActiveInWorld = false;
            Assert.Equal(new[] { a, c }, new Dijkstra().Find("woody", a, c));

            var lonely = Room("d", 6000f);
            // A room with no portals cannot be reached, and the result is an empty sequence rather
            // than null.
            Assert.Empty(new Dijkstra().Find("woody", a, lonely));
        }

        static ActorBrain Walker(LevelRoom room, Vector3 pos)
        {
            var woody = Put<Actor>(room, "woody", pos);
            return woody.gameObject.AddComponent<ActorBrain>();
        }

        [Fact]
        public void AStarWalksAroundABlockingActor()
        {
            var room = Room("kit", 0f);
            var woody = Walker(room, Vector3.zero);
            Put<Actor>(room, "neighbor", new Vector3(2f, 0f));

            var path = new List<Vector3>();
            // The neighbour at x = 2 stands on the straight line from 0 to 4, so the path must
            // leave the x axis to get round it.
            Assert.True(new AStar(1f, 1f, 500).Find(path, room, woody, Vector3.zero, new Vector3(4f, 0f)));

            Assert.Equal(Vector3.zero, path[0]);
            Assert.Equal(new Vector3(4f, 0f), path[path.Count - 1]);
            for (int i = 1; i < path.Count; i++)
            {
                Assert.False(room.IsPositionOccupied(path[i], new Vector3(1f, 1f), woody.Entity));
                // Each leg runs along one axis, so it never cuts through the neighbour.
                Assert.True(path[i].x == path[i - 1].x || path[i].y == path[i - 1].y);
            }
        }

        [Fact]
        public void AStarFindsNothingToAnOccupiedSpotOrBeyondItsNodeBudget()
        {
            var room = Room("kit", 0f);
            var woody = Walker(room, Vector3.zero);
            Put<Actor>(room, "neighbor", new Vector3(4f, 0f));

            var path = new List<Vector3>();
            // The goal itself is taken by the neighbour, so no path is found even with a budget of
            // 500.
            Assert.False(new AStar(1f, 1f, 500).Find(path, room, woody, Vector3.zero, new Vector3(4f, 0f)));
            // A goal 40 units away cannot be reached within a budget of 10, and the list stays
            // empty after both failures.
            Assert.False(new AStar(1f, 1f, 10).Find(path, room, woody, Vector3.zero, new Vector3(0f, 40f)));
            Assert.Empty(path);
        }
    }
}
