// Stand-in for ProCamera2D's [MinMaxSlider] inspector attribute (the ProCamera2D asset is not available outside Unity).
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class MinMaxSliderAttribute : PropertyAttribute
    {
        public MinMaxSliderAttribute(float min, float max)
        {
        }
    }
}
