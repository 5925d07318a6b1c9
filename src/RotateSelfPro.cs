using System;
using UnityEngine;

/// <summary>
/// The lottery wheel. AddSpeed spins it up around z; StopSpeed slows it down over a few more
/// turns so that it comes to rest at the given angle, then calls back.
/// </summary>
public class RotateSelfPro : MonoBehaviour
{
    public float maxSpeed = 720f;     //度/秒
    public float acceleration = 1440f;
    public float stopTime = 2f;

    float speed;
    float angle;
    bool spinning;
    bool stopping;
    float startAngle;
    float endAngle;
    float stopTimer;
    Action onStopped;

    public void AddSpeed()
    {
        spinning = true;
        stopping = false;
    }

    /// <summary>
    /// Eases out from the current angle to angle plus two or more whole turns.
    /// </summary>
    public void StopSpeed(float angle, Action onStopped)
    {
        spinning = false;
        stopping = true;
        startAngle = this.angle;
        endAngle = angle;
        while (endAngle < startAngle + 720f)
        {
            endAngle += 360f;
        }
        stopTimer = 0;
        this.onStopped = onStopped;
    }

    void Update()
    {
        if (spinning)
        {
            speed = Mathf.Min(speed + acceleration * Time.deltaTime, maxSpeed);
            SetAngle(angle + speed * Time.deltaTime);
        }
        else if (stopping)
        {
            stopTimer += Time.deltaTime;
            float t = Mathf.Clamp01(stopTimer / stopTime);
            SetAngle(startAngle + (endAngle - startAngle) * (1 - (1 - t) * (1 - t)));
            if (t >= 1)
            {
                stopping = false;
                speed = 0;
                onStopped?.Invoke();
            }
        }
    }

    void SetAngle(float z)
    {
        angle = z % 360f;
        transform.localEulerAngles = new Vector3(0, 0, angle);
    }
}
