/*
 * Base panel with empty virtual open, close, refresh and coin hooks.
 */
using UnityEngine;


public class BasePanel : MonoBehaviour
{
    public virtual void OnEnter() { }
    public virtual void OnExit() { }

    public virtual void UpdatePanel() { }
    public virtual void UpdateCoin(double coin){ }
}
