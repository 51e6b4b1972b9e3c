using UnityEngine;

public class BallController : MonoBehaviour {
	public static BallController instance;
	public bool isAiming;

	[Header("Shot")]
	// Speed given per unit of pull between the pointer and the ball.
	public float shotPower = 4f;
	[Header("Training")]
	public float infoDelay = 2f;

	Rigidbody2D m_rigidBody;
	CircleCollider2D m_collider;
	Vector3 m_startPos;

	void Awake() {
		instance = this;
		m_rigidBody = GetComponent<Rigidbody2D>();
		m_collider = GetComponent<CircleCollider2D>();
		m_startPos = transform.position;
	}

	/// <summary>
	/// A press on the resting ball starts aiming; a press elsewhere is left to CameraController's
	/// drag. Releasing shoots the ball away from the pointer.
	/// </summary>
	void Update() {
		if(SceneDirector.instance.gameState != "game" || Time.timeScale == 0f) {
			return;
		}

		Vector3 pointer = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		pointer.z = transform.position.z;

		if(Input.GetMouseButtonDown(0) && m_rigidBody.velocity == Vector2.zero) {
			isAiming = Vector3.Distance(pointer, transform.position) <= m_collider.radius;
		}

		if(isAiming && Input.GetMouseButtonUp(0)) {
			isAiming = false;
			m_rigidBody.velocity = (transform.position - pointer) * shotPower;
			HideTrainingInfo();
		}
	}

	// In training, a shot hides the hint shown and the next one follows after infoDelay.
	void HideTrainingInfo() {
		TrainingManager training = TrainingManager.instance;
		if(GameManager.instance.isTraining && training && training.trainingStep > 0 && !training.lastInfoHided) {
			training.HideInfo(false);
			training.StartCoroutine(training.DelayForNewInfo(infoDelay));
		}
	}

	public void ResetBall() {
		m_rigidBody.velocity = Vector2.zero;
		isAiming = false;
		transform.position = m_startPos;
	}

	void OnTriggerEnter2D(Collider2D other) {
		if(other.gameObject.name == "Goal Flag") {
			SceneDirector.instance.isInGoal = true;
		}
	}
}
