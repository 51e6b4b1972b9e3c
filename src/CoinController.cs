/*
 * Collects a coin on the first trigger contact with the ball, and m_isHitted keeps any later
 * contact from counting. Collecting adds rewardPoints to the score. For coin-tagged objects it
 * also lowers SceneDirector's coins left and adds a bonus. A rising popup shows the points, the
 * coin is hidden, and it is destroyed after 1.2 s. Update drifts the popup 1% of the way toward a
 * point 2 units above each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinController : MonoBehaviour {
	public int rewardPoints = 50;
	
	CircleCollider2D m_circleCollider;
	ParticleSystem m_particleSystem;
	SpriteRenderer m_renderer;

	AudioSource m_audioSource;
	[SerializeField]
	GameObject scoreGameObject;
	[SerializeField]
	Text scoreText;

	bool m_scoreAdded;
	bool m_isHitted;

	Vector3 m_destPosition;
	
	void Start () {
		m_circleCollider = GetComponent<CircleCollider2D>();
		m_particleSystem = GetComponent<ParticleSystem>();
		m_renderer = GetComponent<SpriteRenderer>();

		m_audioSource = GetComponent<AudioSource>();
	}
	
	void Update () {
		if(m_scoreAdded) {
			scoreGameObject.transform.position = Vector3.Slerp(scoreGameObject.transform.position, m_destPosition, 0.01f);
		}
	}

	void OnTriggerEnter2D(Collider2D collision)
	{
		if(collision.gameObject.CompareTag("ball")) {
			if(!m_isHitted) {
				m_isHitted = true;
				m_audioSource.Play();

				SceneDirector.instance.AddScore(rewardPoints);
				if(gameObject.CompareTag("coin")) {
					SceneDirector.instance.coinsLeft -= 1;
					SceneDirector.instance.coinsLeftText.text = "x " + SceneDirector.instance.coinsLeft;
					BonusCounter.instance.AddBonus(1);
				}

				m_scoreAdded = true;
				scoreText.text = rewardPoints.ToString();
				scoreGameObject.SetActive(true);

				// To prevent the score going upside down
				scoreGameObject.transform.rotation = Quaternion.identity;

				m_destPosition = new Vector3(transform.position.x, transform.position.y + 2f, transform.position.z);

				m_particleSystem.Play();
				m_circleCollider.enabled = false;
				m_renderer.enabled = false;
				Destroy(gameObject, 1.2f);
			}
		}
	}
}
