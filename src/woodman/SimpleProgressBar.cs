/*
 * Writes a progress value straight to the assigned slider, with no clamping.
 */
using UnityEngine;
using UnityEngine.UI;

namespace woodman
{
	public class SimpleProgressBar : MonoBehaviour
	{
        [Header("Slider")]
        public Slider slider;

        public void Set(float perc)
		{
            slider.value = perc;
		}
	}
}
