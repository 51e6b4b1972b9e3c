using UnityEngine;

public class ParticleDestroy : MonoBehaviour {
	private ParticleSystem m_particleSystem;
	// Use this for initialization
	void Start () {
		m_particleSystem = GetComponent <ParticleSystem>();
	}
	
	// Update is called once per frame
	void Update () {
		// The null check means an object without a ParticleSystem is never destroyed.
		if (m_particleSystem && !m_particleSystem.IsAlive ()) {
			Destroy(gameObject);
		}
	}
}
