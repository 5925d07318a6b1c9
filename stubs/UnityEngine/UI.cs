// Stand-in for the Unity engine (UnityEngine.UI, UnityEngine.Events): Graphic, Text, Image, Selectable, Button,
// Slider, InputField, UnityEvent, RectTransformUtility. Not Unity's code; only the members the game uses.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Runtime listeners, called in the order added.</summary>
    public partial class UnityEvent
    {
        List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { calls.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction c in calls.ToArray())
                c();
        }
    }

    public partial class UnityEvent<T0>
    {
        List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { calls.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> c in calls.ToArray())
                c(arg0);
        }
    }
}

namespace UnityEngine
{
    public static partial class RectTransformUtility
    {
        /// <summary>Plain mapping without a camera: the screen point minus the rect's world position.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 p = rect.position;
            localPoint = screenPoint - new Vector2(p.x, p.y);
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    public abstract partial class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public abstract partial class MaskableGraphic : Graphic
    {
    }

    public partial class Text : MaskableGraphic
    {
        public string text = "";
    }

    public partial class Image : MaskableGraphic
    {
        public Sprite sprite;
        float fill = 1f;

        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }

        /// <summary>Sets the RectTransform's sizeDelta to the sprite's rect size (nothing without a sprite
        /// or a RectTransform).</summary>
        public void SetNativeSize()
        {
            RectTransform rt = rectTransform;
            if (sprite != null && rt != null)
                rt.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public partial class Selectable : MonoBehaviour
    {
        public bool interactable = true;

        /// <summary>interactable, and no CanvasGroup above (up to one with ignoreParentGroups) says otherwise.</summary>
        public bool IsInteractable()
        {
            return interactable && Groups(false);
        }

        /// <summary>Whether the CanvasGroups above allow it: interactable, and when raycast also blocksRaycasts.</summary>
        public bool Groups(bool raycast)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g == null || !g.enabled)
                    continue;
                if (!g.interactable || (raycast && !g.blocksRaycasts))
                    return false;
                if (g.ignoreParentGroups)
                    break;
            }
            return true;
        }
    }

    /// <summary>A click as Unity delivers it: OnPointerClick invokes onClick only when the button is active,
    /// enabled, interactable and its CanvasGroups let the pointer through. onClick.Invoke() calls the
    /// listeners regardless.</summary>
    public partial class Button : Selectable, IPointerClickHandler
    {
        public partial class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (enabled && gameObject.activeInHierarchy && interactable && Groups(true))
                onClick.Invoke();
        }
    }

    /// <summary>value is kept in 0..1.</summary>
    public partial class Slider : Selectable
    {
        float v;

        public float value { get { return v; } set { v = Mathf.Clamp01(value); } }
    }

    /// <summary>The host ends an edit with onEndEdit.Invoke(text).</summary>
    public partial class InputField : Selectable
    {
        public partial class SubmitEvent : UnityEvent<string>
        {
        }

        public SubmitEvent onEndEdit = new SubmitEvent();
        string t = "";

        public string text { get { return t; } set { t = value ?? ""; } }
    }
}
