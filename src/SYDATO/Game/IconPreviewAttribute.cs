/*
 * Marks an icon field for an inspector preview with a given height and optional hidden foldout and
 * header.
 */
using UnityEngine;

namespace SYDATO.Game
{
	public class IconPreviewAttribute : PropertyAttribute
	{
		public bool HideHeader;
		public bool HideFoldout;
		public int PreviewHeight;
		
		public IconPreviewAttribute(bool hideFoldout = true, int height = 40, bool hideHeader=false)
		{
			HideFoldout = hideFoldout;
			HideHeader = hideHeader;
			PreviewHeight = height;
		}
	}
}
