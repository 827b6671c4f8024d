/*
 * Spins the first child's RectTransform clockwise at rotateSpeed degrees per second. Start caches
 * that child, so the object needs at least one child with a RectTransform.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SYDATO.Game.UI
{
	public class BusyIndicator : PanelHandlerBase
	{
		[Header("BusyIndicator specific")]
		[SerializeField] private float rotateSpeed = 200f;

		private RectTransform rectTransform;

		#region MonoBehaviour implementation
		protected override void Start()
		{
			base.Start();

			// cache rect transform of busy image
			rectTransform = this.transform.GetChild(0).GetComponent<RectTransform>();
		}

		private void Update()
		{
			// The rotation is frame-rate independent: at 60 fps, 200 * 0.0167 is about 3.3 degrees
			// per frame. A negative z angle turns clockwise.
			rectTransform.Rotate(0f, 0f, -rotateSpeed * Time.deltaTime);
		}
		#endregion
	}
}
