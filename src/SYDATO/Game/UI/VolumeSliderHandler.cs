/*
 * Shows one mixer volume (0 to 1) on its Slider, which is assigned or found among the children.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SYDATO.Game.UI
{
    public class VolumeSliderHandler : MonoBehaviour
    {
        [SerializeField]
        private Slider slider;

        private void Awake()
        {
            if (slider == null)
            {
                slider = GetComponentInChildren<Slider>(true);
            }
        }

        public void SetVolume(float volume)
        {
            if (slider != null)
            {
                slider.value = Mathf.Clamp01(volume);
            }
        }
    }
}
