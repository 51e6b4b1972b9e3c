/*
 * Spins the object about its z axis at rotatingDirection times rotatingSpeed degrees per second.
 */
using UnityEngine;

public class Propeller : MonoBehaviour {
	
	public float rotatingDirection = 1f;
	public float rotatingSpeed = 5f;
	void Update () {
		transform.Rotate(new Vector3 (0, 0, rotatingDirection * rotatingSpeed * Time.deltaTime));
	}
}
