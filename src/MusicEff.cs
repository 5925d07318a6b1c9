/*
 * Animates a ring or row of bar objects from the audio spectrum and builds that list of bars. Each
 * frame, Update chooses a random run of consecutive bars with wrap-around past the end. It kicks
 * each bar's Y scale to a spectrum value, then lets it decay. The AddPoint methods instantiate
 * prefabs as children and append them to PointList. ClearAll destroys them all and empties the
 * list.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
public class MusicEff : MonoBehaviour
{
    public int PointNum = 128;
    public int ShowLength = 10;
    public float radius = 1f;
    public float power = 1f;
    public List<Transform> PointList = new List<Transform>();
    private int StartPoint;
    private int EFLength;
    private float cd;
    private float tempScale;
    private Transform tempTransform;
    public GameObject musicPrefabLeft;
    public GameObject musicPrefabRight;
    void Awake ()
    {
        
    }

    // Update is called once per frame
    void Update ()
    {
        if (PointList.Count == 0) return;
        // Reset each frame from the list, so any inspector value is overwritten.
        PointNum = PointList.Count;
        // The run covers 2 × EFLength bars. The spectrum index reaches EFLength, so EFLength must
        // stay below 64 (ShowLength at most 54).
        EFLength = ShowLength + UnityEngine.Random.Range (0, 10);
        StartPoint = UnityEngine.Random.Range (0, PointNum);
        // 64 bins from channel 0 of what the listener hears.
        float[] s = AudioListener.GetSpectrumData (64, 0, FFTWindow.BlackmanHarris);

        // For offset k from the start, the bin is |EFLength − k|, mirrored around the middle. With
        // EFLength 13, k = 0 uses bin 13, k = 13 uses bin 0 and k = 25 uses bin 12.
        for (int i = StartPoint; i < StartPoint + EFLength * 2; i++)
        {
            // Mathf.Repeat wraps the index, so the run continues from the list's start. DOKill
            // drops tweens from earlier frames, so the rise and decay below restart cleanly.
            PointList[(int) Mathf.Repeat (i, PointNum)].DOKill (false);
            // Rise over 0.2 s, scaled by 100 × power and clamped to 0 to 1.2. The decay to 0.01
            // then starts after the same 0.2 s.
            PointList[(int) Mathf.Repeat (i, PointNum)].DOScaleY (Mathf.Clamp (s[Mathf.Abs (EFLength - i + StartPoint)] * 100 * power, 0f, 1.2f), 0.2f);
            PointList[(int) Mathf.Repeat (i, PointNum)].DOScaleY (0.01f, 0.5f).SetDelay (0.2f);
        }
    }

    public void AddPointLeft (Vector3 point)
    {
        GameObject go = GameObject.Instantiate (musicPrefabLeft);

        // Because the object is parented with worldPositionStays false, this value becomes its
        // local position under this object. It is pushed 5 units along z.
        go.transform.position = point + Vector3.forward * 5f;
        go.transform.SetParent (this.transform, false);
        go.SetActive (true);
        PointList.Add (go.transform);
    }
    public void AddPointLeftDir0 (Vector3 start, Vector3 end)
    {
        // One bar per whole unit along +x from start, excluding end. Start x 0 and end x 3.7 give
        // bars at x 0, 1 and 2. No bars when end.x is not past start.x.
        int num = (int) ((end - start).x);
        for (int i = 0; i < num; i++)
        {
            GameObject go = GameObject.Instantiate (musicPrefabLeft);

            go.transform.position = start + Vector3.right * i;
            go.transform.SetParent (this.transform, false);
            go.SetActive (true);
            PointList.Add (go.transform);
        }
    }
    public void AddPointLeftDir1 (Vector3 start, Vector3 end)
    {
        // One bar per whole unit along −z, counting start.z − end.z. No bars unless end lies
        // behind start.
        int num = (int) (start - end).z;
        for (int i = 0; i < num; i++)
        {
            GameObject go = GameObject.Instantiate (musicPrefabLeft);

            go.transform.position = start + Vector3.back * i;
            go.transform.SetParent (this.transform, false);
            go.SetActive (true);
            PointList.Add (go.transform);
        }
    }
    public void AddPointRight (Vector3 point)
    {
        GameObject go = GameObject.Instantiate (musicPrefabRight);
        // Unlike the left variants, no z offset. The point becomes the local position under this
        // object.
        go.transform.position = point;
        go.transform.SetParent (this.transform, false);
        go.SetActive (true);
        PointList.Add (go.transform);
    }
    public void AddPointRightDir0 (Vector3 start, Vector3 end)
    {
        Debug.Log ("start:" + start + "|||end:" + end);
        // Same count rule as AddPointLeftDir0, using the right prefab.
        int num = (int) ((end - start).x);
        for (int i = 0; i < num; i++)
        {
            GameObject go = GameObject.Instantiate (musicPrefabRight);

            go.transform.position = start + Vector3.right * i;
            go.transform.SetParent (this.transform, false);
            go.SetActive (true);
            PointList.Add (go.transform);
        }
    }
    public void AddPointRightDir1 (Vector3 start, Vector3 end)
    {
        Debug.Log ("start:" + start + "|||end:" + end);
        // Same count rule as AddPointLeftDir1, using the right prefab.
        int num = (int) (start - end).z;
        for (int i = 0; i < num; i++)
        {
            GameObject go = GameObject.Instantiate (musicPrefabRight);

            go.transform.position = start + Vector3.back * i;
            go.transform.SetParent (this.transform, false);
            go.SetActive (true);
            PointList.Add (go.transform);
        }
    }
    public void ClearAll ()
    {
        foreach (var item in PointList)
        {
            Destroy (item.gameObject);
        }
        PointList.Clear ();
    }
}
