/*
 * Spins the object around its local Y axis by speed degrees each physics step.
 */
using UnityEngine;

public class RotateSelf : MonoBehaviour {
    
    public float speed = 2.0f;

    void Start() {

	}

	void FixedUpdate() {
		transform.Rotate(Vector3.up * speed);
	}
}
