/*
 * Raises this entity's sprite sorting order above chosen actors' sprites that it overlaps and
 * stands in front of, then restores it. Awake finds the sprite, Start collects the other actors'
 * renderers from the room's level and records the base order, and OnEnable starts CheckOverlap on
 * a timer. Each check first undoes the previous shift, so a raise lasts only while the overlap
 * continues.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SYDATO.Game
{
	public class DynamicSpriteSorter : MonoBehaviour
	{
		[SerializeField] private float refreshDelay = 0.25f;

		private GameEntity entity;
		private int baseOrder;
		private List<SpriteRenderer> others;
		private SpriteRenderer thisSprite;
		private bool isActor;
		private bool orderWasModified;
		
		private float depthShift = 0.1f;
		
		private const string CheckOverlapMethodName = "CheckOverlap";
		
		
		private void Awake()
		{
			entity = GetComponent<GameEntity>();
			isActor = entity is Actor;

			if (entity != null)
				thisSprite = entity.SpriteAnimPlayer.GetComponent<SpriteRenderer>();

			// With no sprite there is nothing to sort, so the component removes itself.
			if (thisSprite == null)
			{
				Destroy(this);
				return;
			}

		}


		private void Start()
		{
			LevelRoom room = entity.CurrentRoom;

			if (room != null && room.Level != null)
			{
				others = new List<SpriteRenderer>();
				// Passing true also includes inactive actors.
				Actor[] collection = entity.CurrentRoom.Level.GetComponentsInChildren<Actor>(true);

				foreach (Actor c in collection)
				{
					if (c == entity || c.Brain == null || c.SpriteAnimPlayer == null) continue;
					if (c.Brain.IsMother || c.Brain.IsNeighbor || c.Brain.IsOlga || c.Brain.IsWoody)
					{
						others.Add(c.SpriteAnimPlayer.SpriteRenderer);
					}
				}
			}
			
			// initialize order
			baseOrder = thisSprite.sortingOrder;
			
		}

		
		private void OnEnable()
		{
			CancelInvoke(CheckOverlapMethodName);
			// The first check runs after one second, then every refreshDelay seconds; cancelling
			// first keeps a re-enable from adding a second repeat.
			InvokeRepeating(CheckOverlapMethodName, 1, refreshDelay);
		}
		
		private void OnDisable()
		{
			CancelInvoke(CheckOverlapMethodName);
		}
		
	
		private void CheckOverlap()
		{
			
			if (orderWasModified) // reset first
			{
				orderWasModified = false;
				thisSprite.sortingOrder = baseOrder;
			}
			
			if (others == null)
				return;
			
			foreach (SpriteRenderer o in others)
			{
				if (thisSprite.bounds.Intersects(o.bounds)					// overlap bulk ...
				    && thisSprite.transform.position.y <= o.transform.position.y // pivot depth ...
				    && thisSprite.sortingOrder <= o.sortingOrder)				// within layer
				{
					// shift depth layer up
					if (!orderWasModified)
						baseOrder = thisSprite.sortingOrder;
					orderWasModified = true;
					thisSprite.sortingOrder = o.sortingOrder + 1;
				}
			}
		}
		
		
		
	}
}
