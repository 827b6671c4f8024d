/*
 * Serializable settings for one constant shake layer: a Vector2 frequency with a MinMaxSlider from
 * 0.001 to 10, and three amplitudes held to 0–100 by Range.
 */
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
	[System.Serializable]
	public struct ConstantShakeLayer
	{
		[MinMaxSlider(0.001f, 10)]
		public Vector2 Frequency;
		[Range(0, 100f)]
		public float AmplitudeHorizontal;
		[Range(0, 100f)]
		public float AmplitudeVertical;
		[Range(0, 100f)]
		public float AmplitudeDepth;

	}
}
