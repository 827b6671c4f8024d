// Stand-in for ProCamera2D's numeric boundaries extension (the ProCamera2D asset is not available outside Unity).
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    // Keeps the boundary settings for reading back; the stand-in camera is not clamped to them.
    public class ProCamera2DNumericBoundaries : MonoBehaviour
    {
        public bool UseSoftBoundaries = true;
        public float SoftAreaSize = 0.5f;

        [SerializeField] private NumericBoundariesSettings settings;

        public NumericBoundariesSettings Settings
        {
            get => settings;
            set => settings = value;
        }

        public bool UseTopBoundary
        {
            get => settings.UseTopBoundary;
            set => settings.UseTopBoundary = value;
        }

        public bool UseBottomBoundary
        {
            get => settings.UseBottomBoundary;
            set => settings.UseBottomBoundary = value;
        }
    }
}
