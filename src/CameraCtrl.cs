using DG.Tweening;
using UnityEngine;

/// <summary>
/// The main camera. WaitForRun moves it from the merge screen to the race view at runPoint.
/// </summary>
public class CameraCtrl : MonoBehaviour
{
    public static CameraCtrl Instance;

    public Transform runPoint;
    public float moveTime = 1f;

    void Awake()
    {
        Instance = this;
    }

    public void WaitForRun()
    {
        transform.DOMove(runPoint.position, moveTime);
        transform.DORotate(runPoint.eulerAngles, moveTime);
    }
}
