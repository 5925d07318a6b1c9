// The host's input: clicks, drags between slots, held keys and touches, delivered between frames
// as Unity's event system and input would; and what an object shows, as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Host
{
    public static void Click(string path)
    {
        GameObject go = Need(path);
        Button button = go.GetComponent<Button>();
        // The button must exist, be enabled, be interactable and pass Groups(true). Otherwise the
        // call throws, and the command reports an error instead of clicking nothing.
        if (button == null || !button.enabled || !button.interactable || !button.Groups(true))
        {
            throw new InvalidOperationException(path + " is not an interactable button");
        }
        // The click goes straight to OnPointerClick with a fresh event. No pointer down or up is
        // sent.
        button.OnPointerClick(new PointerEventData(EventSystem.current));
    }

    // Unity's order for a drag: down on the source, drag events while the pointer moves (exit the
    // source, enter the target on the way), then on release up on the source, drop on the target,
    // end drag on the source.
    public static void Drag(string fromPath, string toPath)
    {
        // Need throws if either end is missing or inactive.
        GameObject from = Need(fromPath), to = Need(toPath);
        Vector3 a = from.transform.position, b = to.transform.position;
        // The source's position serves as both pointer and press position. pressPosition stays
        // there for the whole drag.
        var e = new PointerEventData(EventSystem.current) { position = a, pressPosition = a };
        Input.mousePosition = a;
        Send<IPointerEnterHandler>(from, h => h.OnPointerEnter(e));
        Send<IPointerDownHandler>(from, h => h.OnPointerDown(e));
        EngineHost.Frame();
        e.dragging = true;
        // Ten steps move the pointer from a to b at i/10, e.g. step 3 is 30% of the way. At step
        // 5, halfway, the pointer leaves the source and enters the target. With one frame after
        // the press and one after the release, a drag runs twelve frames.
        for (int i = 1; i <= 10; i++)
        {
            Input.mousePosition = e.position = Vector3.Lerp(a, b, i / 10f);
            if (i == 5)
            {
                Send<IPointerExitHandler>(from, h => h.OnPointerExit(e));
                Send<IPointerEnterHandler>(to, h => h.OnPointerEnter(e));
            }
            Send<IDragHandler>(from, h => h.OnDrag(e));
            EngineHost.Frame();
        }
        Send<IPointerUpHandler>(from, h => h.OnPointerUp(e));
        Send<IDropHandler>(to, h => h.OnDrop(e));
        Send<IEndDragHandler>(from, h => h.OnEndDrag(e));
        EngineHost.Frame();
    }

    // As Unity's ExecuteHierarchy: the first object from go upwards with an active handler gets it.
    static void Send<T>(GameObject go, Action<T> call)
    {
        // The walk goes from go up through its parents. It skips components that are not
        // Behaviours, since their enabled state can't be checked.
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            var handlers = new List<T>();
            foreach (T h in t.GetComponents<T>())
            {
                if (h is Behaviour b && b.isActiveAndEnabled)
                {
                    handlers.Add(h);
                }
            }
            handlers.ForEach(call);
            // Every active handler on the first object that has any gets the call, and the walk
            // stops there.
            if (handlers.Count > 0)
            {
                return;
            }
        }
    }

    public static void Hold(KeyCode key, float seconds)
    {
        // The key stays down for the whole run and is released afterwards. Touch works the same
        // way with one touch.
        Input.SetKey(key, true);
        EngineHost.Run(seconds);
        Input.SetKey(key, false);
    }

    public static void Touch(float seconds)
    {
        Input.touchCount = 1;
        EngineHost.Run(seconds);
        Input.touchCount = 0;
    }

    public static string Show(string path)
    {
        // Show uses Find rather than Need, so a missing object becomes a line of text and an
        // inactive one is still described.
        GameObject go = SceneKit.Find(path);
        if (go == null)
        {
            return path + ": not found";
        }
        var parts = new List<string> { path + ":", go.activeInHierarchy ? "active" : "inactive" };
        Transform t = go.transform;
        // UI objects with a RectTransform leave out the position, euler and scale.
        if (!(t is RectTransform))
        {
            parts.Add("position " + t.position + " euler " + t.eulerAngles + " scale " + t.localScale);
        }
        Text text = go.GetComponent<Text>();
        if (text != null)
        {
            parts.Add("text \"" + text.text + "\"");
        }
        Image image = go.GetComponent<Image>();
        if (image != null)
        {
            parts.Add("image " + (image.sprite ? image.sprite.name : "none") + " fill " + F(image.fillAmount));
        }
        Slider slider = go.GetComponent<Slider>();
        if (slider != null)
        {
            parts.Add("slider " + F(slider.value));
        }
        InputField input = go.GetComponent<InputField>();
        if (input != null)
        {
            parts.Add("input \"" + input.text + "\"");
        }
        Button button = go.GetComponent<Button>();
        if (button != null)
        {
            parts.Add(button.IsInteractable() ? "button" : "button (not interactable)");
        }
        return string.Join(" ", parts);
    }

    static string F(float v)
    {
        // Values print with at most two decimals and a dot separator: 1 → "1", 0.5 → "0.5", 0.333
        // → "0.33".
        return v.ToString("0.##", CultureInfo.InvariantCulture);
    }

    static GameObject Need(string path)
    {
        GameObject go = SceneKit.Find(path);
        if (go == null || !go.activeInHierarchy)
        {
            throw new InvalidOperationException(path + (go == null ? " not found" : " is not active"));
        }
        return go;
    }
}
