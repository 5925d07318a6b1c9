/*
 * Cycles a button through its state objects, showing only the one at index value, and stores that
 * index with Saver under key.
 */
using UnityEngine;

namespace woodman
{
    public class ToggleButton : MonoBehaviour
    {
        [Header("Settings")]
        public string key;
        public int value;
        
        [Header("Button")]
        public GameObject[] states;

        public void OnToggle()
        {
            Debug.Log("toggle...");
            // Wraps to 0 after the last state, so with 3 states the index runs 0, 1, 2, 0.
            value++;
            if (value >= states.Length)
            {
                value = 0;
            }
            Saver.SetInt(key, value);
            Set();
        }

        void Start()
        {
            // The inspector value is the default when nothing is stored under key.
            value = Saver.GetInt(key, value);

            GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OnToggle);
            // A clear Image hides the button's own graphic, so only the state objects show.
            GetComponent<UnityEngine.UI.Image>().color = Color.clear;
            Set();
        }

        void Set()
        {
            foreach(var c in states)
            {
                c.SetActive(false);
            }

            states[value].SetActive(true);
        }

    }
}
