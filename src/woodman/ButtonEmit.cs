/*
 * Turns a button tap into a sound and a broker event named buttonKey plus "_button_tapped"; Awake
 * wires the listener and makes the Image invisible.
 */
using UnityEngine;
using UnityEngine.UI;

namespace woodman
{
	public class ButtonEmit : MonoBehaviour
	{
        [Header("Settings")]
        public string buttonKey;

        public void OnTap()
		{
            Debug.Log("tap...");
            SoundControl.Instance.PlaySound("UI按钮1");
            Broker.Emit(buttonKey + "_button_tapped");
		}
        void Awake()
        {
            GetComponent<Button>().onClick.AddListener(OnTap);
        GetComponent<Image>().color = Color.clear;
		}
	}
}
