/*
 * Drives a rigidbody by writing its velocity and yaw each frame from a single key. Holding Space
 * turns the body toward 90 degrees and shifts speed from the x axis to the negative z axis.
 * Releasing it turns the body back toward 0 and shifts speed back to x. Pressing R reloads the
 * first scene.
 */
using UnityEngine;

public class GameCar : MonoBehaviour
{
    public float SpeedMax;
    public Rigidbody m_rigidbody;
    public Vector3 tempSpeed;
    public float rotateOffset;
    public float rotateSpeed;
    public float speedRate;
    public float maxSpeedRate;
    public float lerpRate;

    private Vector3 tempRotation;
    // Start is called before the first frame update
    void Start()
    {
        tempSpeed = Vector3.zero;
        rotateOffset = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (UnityEngine.Input.GetKey(KeyCode.R))
        {
            Application.LoadLevel(0);
        }

        if (Input.GetKey(KeyCode.Space))
        {
            rotateOffset += rotateSpeed * Time.deltaTime;
            tempSpeed.x -= speedRate * Time.deltaTime;
            if (tempSpeed.x <= 0)
            {
                tempSpeed.x = 0;
            }

            tempSpeed.z -= speedRate * Time.deltaTime;
            // Both axes share the cap SpeedMax * maxSpeedRate, so with 10 and 1.5, z stops at -15
            // and x at 15, each changing by speedRate per second.
            if (tempSpeed.z <= -SpeedMax * maxSpeedRate)
            {
                tempSpeed.z = -SpeedMax * maxSpeedRate;
            }
        }
        else
        {
            rotateOffset -= rotateSpeed * Time.deltaTime;
            tempSpeed.x += speedRate * Time.deltaTime;
            if (tempSpeed.x >= SpeedMax * maxSpeedRate)
            {
                tempSpeed.x = SpeedMax * maxSpeedRate;
            }

            tempSpeed.z += speedRate * Time.deltaTime;
            if (tempSpeed.z >= 0)
            {
                tempSpeed.z = 0;
            }
        }


        // Clamped after either branch so rotateOffset cannot drift past the 0 to 90 range while a
        // key is held.
        if(rotateOffset >= 90)
        {
            rotateOffset = 90;
        }
        else if(rotateOffset <= 0)
        {
            rotateOffset = 0;
        }

        tempRotation = transform.eulerAngles;
        tempRotation.y = rotateOffset;
        m_rigidbody.rotation=Quaternion.Euler(tempRotation);
        m_rigidbody.velocity = tempSpeed;
    }
}
