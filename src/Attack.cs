/*
 * Moves this object in the xy plane with WASD at one unit per second and casts a ray along +z when
 * J is held. If the ray hits an object tagged "Player", it passes the hit point to Hit.Break in
 * the cube's local units and disarms until R reactivates the cube.
 */
using UnityEngine;

public class Attack : MonoBehaviour
{
    public Hit hit;
    public MeshBreaker breaker;

    RaycastHit raycastHit;

    bool armed=true;
    private void Update()
    {
        if (Input.GetKey(KeyCode.W))
        {
            this.transform.position += new Vector3(0,1f*Time.deltaTime,0);

        }
        if (Input.GetKey(KeyCode.S))
        {
            this.transform.position += new Vector3(0,-1f*Time.deltaTime,0);

        }
        if (Input.GetKey(KeyCode.A))
        {
            this.transform.position += new Vector3(-1*Time.deltaTime,0,0);


        }
        if (Input.GetKey(KeyCode.D))
        {
            this.transform.position += new Vector3(1*Time.deltaTime,0,0);

        }
        if (Input.GetKey (KeyCode.R))
        {
            hit.gameObject.SetActive (true);
            armed = true;
        }
        // armed makes a held J strike only once until R is pressed.
        if (Input.GetKey (KeyCode.J)&&armed)
        {
            // The ray starts at this object and points along +z. The direction's length does not
            // limit range.
            if (Physics.Raycast (new Ray (this.transform.position, new Vector3 (0, 0, 100)), out raycastHit))
            {
                if (raycastHit.transform.tag != "Player") return;
                // Hit point in local space: negate (centre minus point) and divide by scale.
                // Centre at origin, scale 2, hit at (0.4, 0.6) gives (0.2, 0.3).
                Vector2 n = raycastHit.transform.position - raycastHit.point;
                hit.Break (-new Vector2 (n.x / hit.transform.localScale.x, n.y / hit.transform.localScale.y), raycastHit.point);
                armed = false;
            }
        }
    }
}
