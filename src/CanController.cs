/*
 * Scores a knocked-over object once it has come to rest far enough from where it started. Update
 * runs the check when velocity is exactly zero, and OnBecameInvisible runs it too. When the check
 * passes, a popup shows the reward and rises, and the sprite and collider are switched off.
 * Particles play and the object is destroyed after destroyTime. Can-tagged objects also lower
 * SceneDirector's can count and add a bonus. A child named "Ice Block" makes the object frozen
 * with mass 100 until that child is gone.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanController : MonoBehaviour {
	public bool isHitted;
	Rigidbody2D m_rigidBody;
	AudioSource myAudioSource;
	BoxCollider2D myCollider;
	SpriteRenderer myRenderer;

	public float distanceToDestroy;
	public float destroyTime;
	public ParticleSystem pufParticle;
	public ParticleSystem breakParticle;

	[SerializeField]
	float soundCooldownTime = 1f;

	Vector3 m_startPos;
	Vector3 m_currentPos;
	Vector3 m_destPosition;

	[Header("Reward settings")]
	[SerializeField]
	GameObject scoreGameObject;
	[SerializeField]
	Text scoreText;
	[SerializeField]
	int rewardValue = 100;
	bool scoreAdded;
	
	Transform m_iceBlockChild;

	[SerializeField]
	bool m_isFrozen;
	float m_initialMass;

	float soundCooldownTimer;

	void Start () {
		m_rigidBody = GetComponent<Rigidbody2D>();
		myRenderer = GetComponent<SpriteRenderer>();
		myCollider = GetComponent<BoxCollider2D>();
		myAudioSource = GetComponent<AudioSource>();

		soundCooldownTimer = 0f;


		m_startPos = transform.position;
		m_initialMass = m_rigidBody.mass;

		m_iceBlockChild = transform.Find("Ice Block");
		if(m_iceBlockChild) {
			m_isFrozen=true;
			m_rigidBody.mass = 100;
		}
	}
	
	void Update () {
		soundCooldownTimer += Time.deltaTime;

		if(m_rigidBody.velocity==Vector2.zero) {
			RemoveCan();

			if(scoreAdded) {
				// Moves the popup 1% of the remaining way toward a point 2 units above the object
				// each frame.
				scoreGameObject.transform.position = Vector3.Slerp(scoreGameObject.transform.position, m_destPosition, 0.01f);
			}
		}

		if(!m_iceBlockChild && m_isFrozen) {
			m_isFrozen = false;
			m_rigidBody.mass = m_initialMass;
			// Restarting the distance measure here makes distanceToDestroy count from where the
			// object stood when the ice went, not from its first spot.
			m_startPos = transform.position;
		}
	}

	void RemoveCan() {
		m_currentPos = transform.position;
		float dist = Vector3.Distance(m_startPos, m_currentPos);

		// Objects that have not moved at least distanceToDestroy from their start never score,
		// even if tipped or hit.
		if(dist >= distanceToDestroy) {
			float zAngle =  Mathf.Abs(transform.rotation.eulerAngles.z);

			// eulerAngles.z runs 0 to 360, so 45 to 315 means tipped; a small tilt either way,
			// like 350, still counts as standing.
			if((zAngle >= 45 & zAngle <= 315) || isHitted) {
				// This guard keeps the reward to one award, since RemoveCan runs every frame the
				// object rests.
				if(!scoreAdded) {
					scoreAdded = true;

					scoreText.text = rewardValue.ToString();
					scoreGameObject.SetActive(true);

					// To prevent the score going upside down
					scoreGameObject.transform.rotation = Quaternion.identity;

					m_destPosition = new Vector3(transform.position.x, transform.position.y + 2f, transform.position.z);
					SceneDirector.instance.AddScore(rewardValue);

					if(gameObject.CompareTag("can")) {
						SceneDirector.instance.canCount -= 1;
						SceneDirector.instance.canText.text = "x " + SceneDirector.instance.canCount;
						BonusCounter.instance.AddBonus(1);
					}

					myRenderer.enabled = false;
					myCollider.enabled = false;
					m_rigidBody.isKinematic = true;

					pufParticle.Play();
					breakParticle.Play();
				}

				Destroy(gameObject, destroyTime);
			} 
		}
	}

	void OnBecameInvisible() {
		RemoveCan();
	}

	void OnCollisionEnter2D(Collision2D other) {
		if(other.gameObject.CompareTag("ball")) {
			isHitted = true;
			// With soundCooldownTime 1, two ball hits 0.4 s apart play the sound only for the
			// first.
			if(soundCooldownTimer >= soundCooldownTime) {
				myAudioSource.Play();
				soundCooldownTimer = 0;
			}
		}

		if(other.gameObject.CompareTag("can")) {
			isHitted = true;
			// Can-to-can contacts play the sound only if this object moves faster than 0.2, so
			// light touches stay silent.
			if(m_rigidBody.velocity.magnitude > 0.2 && soundCooldownTimer >= soundCooldownTime) {
				myAudioSource.Play();
				soundCooldownTimer = 0;
			}
		} 
	}
}
