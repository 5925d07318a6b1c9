/*
 * Tracks level and sublevel in Saver and shows them on a slider: OnEnable loads saved values with
 * the inspector values as defaults, OnProgress advances and saves, and Set redraws.
 */
using UnityEngine;
using UnityEngine.UI;

namespace woodman
{
	public class ProgressBar : MonoBehaviour
    {
        [Header("Settings")]
        public string levelKey;
        public int levelNum;
        public string sublevelKey;
        public int sublevelNum;

        [Header("Slider")]
        public Slider slider;
        public Text level1Text;
        public Text level2Text;

		public void OnProgress()
		{
            Debug.Log("progress...");

            // Three sublevels per level: level 1 sublevel 3 advances to level 2 sublevel 1.
            sublevelNum++;
            if(sublevelNum > 3)
            {
                sublevelNum = 1;
                levelNum++;
            }
            Saver.SetInt(levelKey, levelNum);
            Saver.SetInt(sublevelKey, sublevelNum);

            Set();
		}
        void OnEnable()
        {
            slider = GetComponent<Slider>();
            levelNum = Saver.GetInt(levelKey, levelNum);
            sublevelNum = Saver.GetInt(sublevelKey, sublevelNum);

            Debug.Log("level: " + levelNum + ", sublevel: " + sublevelNum);
            Set();
        }
        void Set()
        {
            level1Text.text = levelNum + "";
            level2Text.text = (levelNum + 1) + "";

            // The slider shows completed sublevels: sublevel 1 is 0 and sublevel 3 is about 0.67.
            float perc = (sublevelNum - 1) / 3f;
            slider.value = perc;
        }
	}
}
