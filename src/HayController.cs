/*
 * Spins 2 degrees and moves by moveSpeed on x each physics step, jumping to maxPos once at or past
 * minPos.
 */
using UnityEngine;

public class HayController : MonoBehaviour {
	public Transform minPos;
	public Transform maxPos;
	public float moveSpeed = -0.05f;
	
	void Start () {
		
	}
	
	void FixedUpdate () {
		transform.Rotate(0, 0, 2);

		Vector3 tempPos = transform.position;
		tempPos.x += moveSpeed;
		transform.position = tempPos;

		if(transform.position.x <= minPos.position.x) {
			transform.position = maxPos.position;
		}
	}
}
