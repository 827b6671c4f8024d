/*
 * Each physics step moves this transform to the target's position; a missing target is logged and
 * the component disabled.
 */
using UnityEngine;

namespace SYDATO.Game.MiniGames
{
	public class BindToRigidBody : MonoBehaviour
	{
		[SerializeField] private Transform target;
	
		private void Start()
		{
			if (target == null) {
				Debug.LogError($"{nameof(BindToRigidBody)}: no bind target set --> deactivating");
				enabled = false;
			}
			
		}
		
		private void FixedUpdate()
		{
			transform.position = target.position;
		}
	}
}
