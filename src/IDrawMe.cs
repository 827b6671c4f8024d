/*
 * Defines how an object draws itself inside a given screen rectangle at a chosen font size.
 */
using UnityEngine;

public interface IDrawMe {
	void Display(Rect boundingBox, int fontSize);
}
