/*
 * Keeps an InputField in sync with a Saver string: Awake loads the saved value, using the
 * inspector value as the default, shows it, and registers OnEndEdit, which saves each finished
 * edit.
 */
using UnityEngine;
using UnityEngine.UI;

namespace woodman
{
	public class TextField : MonoBehaviour
	{
        [Header("Settings")]
        public string key;
        public string value;

        [Header("Field")]
        public InputField inputField;

		public void OnEndEdit(string text)
		{
            Debug.Log("end edit...");
            value = text;
            Saver.SetString(key, value);
		}
        void Awake()
        {
            value = Saver.GetString(key, value);
            inputField = GetComponent<InputField>();
            inputField.onEndEdit.AddListener(OnEndEdit);
            Set();
        }
        void Set()
		{
            inputField.text = value;
		}
	}
}
