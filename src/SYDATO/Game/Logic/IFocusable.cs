/*
 * Exposes a transform, a focus point and a settable focused flag.
 */
using System;
using UnityEngine;

namespace SYDATO.Game.Logic
{
	public interface IFocusable
	{
		Transform Transform { get; }
		
		Vector3 FocusCenter { get; }

		Boolean IsFocused { get; set; }
	}
}
