/*
 * Pins the object's rotation to its Awake value, undoing any change every frame.
 */
using UnityEngine;

public class DoNotRotate : MonoBehaviour {
	Quaternion m_startRotation;

	void Awake()
	{
		m_startRotation = transform.rotation;
	}
	
	void Update () {
		transform.rotation = m_startRotation;
	}
}
