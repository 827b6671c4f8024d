/*
 * Marks a named point on a scene object. The scene node is named with the "anchor_" prefix, while
 * the target name keeps the bare name. Static helpers build target names by joining a world
 * object's name with a lowercased type or suffix. They also make scene node names carry the prefix
 * exactly once. The anchor also acts as a focus target, and its focus centre is its world
 * position.
 */
using System;
using UnityEngine;
using SYDATO.Game.Logic;

namespace SYDATO.Game {
	[Serializable]
	public class Anchor : NonVisualBase, IFocusable {
		public static readonly Color GizmoColorSelected = Color.green;
		public static readonly Color GizmoColorUnselected = Color.white * 0.85f;

		public const string InSuffix = "in";

		public const string OutSuffix = "out";

		public const string DirectSuffix = "direct";

		public const string ProgressBarAnchorName = "progressbar";

		public const string MinigameAnchorName = "minigame";

		public const string MarkerAnchorName = "minigame";

		public const string BubbleAnchorName = "bubble";

		public const string FocusAnchorName = "focus";

		public const string NodeNamePrefix = "anchor_";

		[SerializeField]
		private string _targetName;

		public string TargetName {
			get {
				return _targetName;
			}
			set {
				_targetName = value;
			}
		}

		public Transform Transform {
			get {
				return base.transform;
			}
		}

		public bool IsFocused { get; set; }

		public Vector3 FocusCenter {
			get {
				return base.transform.position;
			}
		}

		public Vector3 Position {
			get {
				return base.transform.position;
			}
			set {
				base.transform.position = value;
			}
		}

		/// <summary>
		/// The new object is named "anchor_" + name, and the bare name is stored as the target. The
		/// local position is zeroed after parenting, so the anchor sits at the parent's origin, or
		/// at the world origin if there is no parent.
		/// </summary>
		public static Anchor Create(string name, Transform parent = null) {
			Anchor anchor = new GameObject(NodeNamePrefix + name, typeof(Anchor)).GetComponent<Anchor>();
			anchor._targetName = name;
			if (parent != null) {
				anchor.transform.SetParent(parent);
			}
			anchor.transform.localPosition = Vector3.zero;
			return anchor;
		}

		/// <summary>
		/// Undefined returns the object name unchanged. Otherwise object "door" with a value named
		/// Focus gives "door_focus".
		/// </summary>
		public static string CreateTargetName(string worldObjectName, AnchorType type) {
			if (type == AnchorType.Undefined) {
				return worldObjectName;
			}
			return worldObjectName + "_" + type.ToString().ToLowerInvariant();
		}

		/// <summary>
		/// A null or empty suffix returns the name unchanged; "door" with "In" gives "door_in".
		/// </summary>
		public static string CreateTargetName(string worldObjectName, string suffix) {
			if (string.IsNullOrEmpty(suffix)) {
				return worldObjectName;
			}
			return worldObjectName + "_" + suffix.ToLowerInvariant();
		}

		/// <summary>
		/// Null or empty input gives an empty string. "door" becomes "anchor_door", and
		/// "anchor_door" is returned as is.
		/// </summary>
		public static string BuildSceneNodeName(string name) {
			if (string.IsNullOrEmpty(name)) {
				return string.Empty;
			}
			if (!name.StartsWith(NodeNamePrefix)) {
				return NodeNamePrefix + name;
			}
			return name;
		}
	}
}
