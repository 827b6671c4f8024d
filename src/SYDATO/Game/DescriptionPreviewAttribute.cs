/*
 * Marks a DescriptionRecord field for a custom inspector preview, with options for icon height and
 * for hiding the foldout, the header and the name.
 */
using UnityEngine;

namespace SYDATO.Game
{
	public class DescriptionPreviewAttribute : PropertyAttribute
	{
		public int IconPreviewHeight;
		public bool HideFoldout;
		public bool HideHeader;
		public bool HideDescriptionName;
		public bool LevelViewMode;
		public string LevelModeFlagField;
		
		/// <summary>
		/// LevelViewMode is not set here; LevelModeFlagField names the field that supplies it.
		/// </summary>
		public DescriptionPreviewAttribute(string levelModeFlagField = null, int iconPreviewHeight = 60, bool hideFoldout = true, bool hideHeader=false, bool hideLogicName=false)
		{
			LevelModeFlagField = levelModeFlagField;
			IconPreviewHeight = iconPreviewHeight;
			HideFoldout = hideFoldout;
			HideHeader = hideHeader;
			HideDescriptionName = hideLogicName;
		}
	}
}
