/*
 * Fills the end-of-level bar from a ProgressBar's level and sublevel. Show labels the current and
 * next level, resets the circle colors, the next button and the three markers, then animates the
 * slider across one third over one second.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

namespace woodman
{
	public class EndProgressBar : MonoBehaviour
    {
        [Header("Data")]
        public ProgressBar source;

        [Header("Look")]
        public Color grayColor;
        public Color orangeColor;

        [Header("Slider")]
        public Slider slider;
        public Text[] texts;
        public Image[] circles;
        public Image[] triangles;
        public Button nextButton;

        public void Show()
        {
            // Get levels
            int levelNum = source.levelNum;
            texts[0].text = levelNum + "";
            texts[1].text = (levelNum + 1) + "";


            // Style
            circles[0].color = orangeColor;
            circles[1].color = grayColor;
            nextButton.gameObject.SetActive(false);
            for(int i = 0; i < 3; i++)
            {
                triangles[i].gameObject.SetActive(false);
            }

            // Sliding
            int currentSublevelNum = source.sublevelNum;
            // The slider moves from (sublevel - 1) / 3 to sublevel / 3, so sublevel 2 goes from
            // about 0.33 to 0.67; the sublevel must be 1 to 3 for the marker index below.
            float startCompletion = (currentSublevelNum - 1) / 3f;
            float endCompletion = currentSublevelNum / 3f;
            StartCoroutine(AnimateProgress());

            IEnumerator AnimateProgress()
            {
                float time = 0f;
                float dur = 1f;
                while(time < dur)
                {
                    time += Time.deltaTime;
                    float perc = Tools.Juice(time / dur, Tools.Flavor.SMOOTH);
                    slider.value = Mathf.Lerp(startCompletion, endCompletion, perc);
                    yield return new WaitForEndOfFrame();
                }

                // After the slide, the marker for this sublevel appears, the next button shows
                // only for one package type, and finishing sublevel 3 turns the next-level circle
                // orange.
                triangles[currentSublevelNum - 1].gameObject.SetActive(true);

                if (Root.Instance.packagesType == PackagesType.正常包)
                {
                    nextButton.gameObject.SetActive(true);
                }

                if (currentSublevelNum == 3)
                {
                    circles[1].color = orangeColor;
                }
            }
        }
    }
}
