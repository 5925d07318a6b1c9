/*
 * Keeps one UIManager tied to the scene's Canvas and maps each PanelType to the BasePanel on the
 * Canvas child named like it, caching each lookup.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finds the panels under "Canvas" by their PanelType name and keeps the ones already fetched.
/// </summary>
public class UIManager
{
    private static UIManager _instance;
    public static UIManager Instance
    {
        get
        {
            // A destroyed Canvas compares equal to null, so a new scene gets a new instance with
            // an empty cache.
            if (_instance == null || _instance.canvas == null)
            {
                _instance = new UIManager();
            }
            return _instance;
        }
    }

    private Transform canvas;
    private Dictionary<PanelType, BasePanel> panelDict = new Dictionary<PanelType, BasePanel>();

    private UIManager()
    {
        canvas = GameObject.Find("Canvas").transform;
    }

    public BasePanel GetPanel(PanelType type)
    {
        BasePanel panel;
        if (!panelDict.TryGetValue(type, out panel) || panel == null)
        {
            panel = canvas.Find(type.ToString()).GetComponent<BasePanel>();
            panelDict[type] = panel;
        }
        return panel;
    }

    /// <summary>
    /// Only reports whether GetPanel has cached the type; the cached panel may have been destroyed
    /// since then.
    /// </summary>
    public bool IsGetPanel(PanelType type)
    {
        return panelDict.ContainsKey(type);
    }
}
