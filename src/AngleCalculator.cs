/*
 * Each frame, stores in angle the degrees, 0 to 180, between forwardSource's forward axis and the
 * direction to targetObject.
 */
using UnityEngine;

public class AngleCalculator : MonoBehaviour
{
    public GameObject forwardSource, targetObject;

    public float angle;
    void Start()
    {
        
    }

    void Update()
    {
        Vector3 a1 = forwardSource.transform.forward;
        Vector3 a2 = targetObject.transform.position - forwardSource.transform.position;
        // forward is unit length, so the dot is the cosine. A target at the same position
        // normalizes to zero and reads as 90.
        float d = Vector3.Dot(a1, a2.normalized);
        angle = Mathf.Acos(d) * 180 / Mathf.PI;
    }
}
