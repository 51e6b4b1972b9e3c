/*
 * Slides the object between two waypoint positions read in Start, easing along a cosine so it
 * slows at each end.
 */
using UnityEngine;

public class MovingPlatform : MonoBehaviour {
	public Transform wayPointA;
	public Transform wayPointB;
	private Vector3 m_positionA;
	private Vector3 m_positionB;

	private float m_elapsedTime;
	public float frequency = 1f;
	// Use this for initialization
	void Start () {
		m_positionA = wayPointA.transform.position;
		m_positionB = wayPointB.transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		m_elapsedTime += Time.deltaTime;
		float intensity = Mathf.Cos(2f * Mathf.PI * frequency * m_elapsedTime);

		// The weight (1 - cos)/2 runs from 0 to 1: the platform is on A at t = 0 and on B after
		// half a period.
		transform.position = m_positionA + (m_positionB - m_positionA) * 1f / 2f * (1 - intensity);
	}
}
