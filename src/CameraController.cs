/*
 * Starts the camera at the object named "Goal Flag", waits two seconds, then eases it toward the
 * ball-tagged object using the slower intro smoothing times. The intro ends when the camera stops
 * moving between physics steps or the player clicks. Smoothing then switches to the game times and
 * ParallaxController receives the current position. Outside the intro wait, holding the mouse
 * while the ball is not being aimed drags the camera instead of following. Every move is clamped
 * to the min/max box.
 */
using UnityEngine;
using System.Collections;

public class CameraController : MonoBehaviour {
	public static CameraController instance;
	[Header("Ease effect")]
	public Vector2 introSmoothTime;
	public Vector2 gameSmoothTime;
	public Vector2 smoothTime;

	[Header("Boundaries")]
	public Vector3 minCameraPos;
	public Vector3 maxCameraPos;

	[Header("Intro")]
	public bool introMove = false;
	public bool introWaiting = false;

	Vector2 m_velocity;
	GameObject m_targetObject;
	Vector3 m_lastPos;
	Vector3 m_dragCameraStartPos;
	Vector3 m_dragCameraDifference;

	bool m_dragCamera;
	bool m_introClick;

	void Awake() {
		instance = this;
	}

	void Start () {
		Transform goal = GameObject.Find("Goal Flag").GetComponent<Transform>();
		transform.position = goal.position;

		ClampCamera();
		FindNewTarget();

		// Seeds the position used by the intro's stopped-moving test.
		m_lastPos = transform.position;

		smoothTime.x = introSmoothTime.x;
		smoothTime.y = introSmoothTime.y;

		introWaiting = true;
		StartCoroutine(IntroCameraDelay(2f));
	}

	// A click is down for one rendered frame, which may have no physics step, so it is kept for
	// the next FixedUpdate.
	void Update() {
		if(Input.GetMouseButtonDown(0)) {
			m_introClick = true;
		}
	}

	void FixedUpdate() {
		if(!introWaiting) {
			if(!BallController.instance.isAiming) {
				if(Input.GetMouseButton(0)) {
					// Cursor offset from the camera in world units. Setting the camera to the drag
					// start point minus this offset keeps the world point grabbed at drag start
					// under the cursor.
					m_dragCameraDifference = Camera.main.ScreenToWorldPoint(Input.mousePosition) - Camera.main.transform.position;
					if(!m_dragCamera) {
						m_dragCamera = true;
						m_dragCameraStartPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
					}
				} else {
					m_dragCamera = false;
				}
			}

			if(m_dragCamera) {
				Camera.main.transform.position = m_dragCameraStartPos - m_dragCameraDifference;

				Vector3 tempPos = Camera.main.transform.position;
				// Forces the camera back to depth -10, whatever z the subtraction produced.
				tempPos.z = -10;

				Camera.main.transform.position = tempPos;
			} else if(!m_dragCamera) {
				// Each axis eases toward the ball-tagged target separately, with its own velocity
				// in m_velocity and its own smoothing time, while z is kept.
				float posX = Mathf.SmoothDamp(transform.position.x, m_targetObject.transform.position.x, ref m_velocity.x, smoothTime.x);
				float posY = Mathf.SmoothDamp(transform.position.y, m_targetObject.transform.position.y, ref m_velocity.y,smoothTime.y);
				transform.position = new Vector3 (posX, posY, transform.position.z);
			}

			ClampCamera();
		}

		if(introMove) {
			// Exact equality means the camera did not move at all in the last step, as when it
			// reaches the target or is held by the clamp.
			if(transform.position == m_lastPos || m_introClick) {
				introMove = false;
				smoothTime.x = gameSmoothTime.x;
				smoothTime.y = gameSmoothTime.y;

				ParallaxController parallax = GetComponent<ParallaxController>();
				parallax.prevCameraPos = transform.position;

				if(GameManager.instance.isTraining) {
					TrainingManager.instance.ActivateInfo(1);
				}
			}

			m_lastPos = transform.position;
		}
		// Cleared every physics step, so a click ends the intro only in the step right after it.
		m_introClick = false;
	}

	void ClampCamera() {
		transform.position = new Vector3(Mathf.Clamp(transform.position.x,minCameraPos.x,maxCameraPos.x),
										Mathf.Clamp(transform.position.y, minCameraPos.y, maxCameraPos.y),
										Mathf.Clamp(transform.position.z, minCameraPos.z, maxCameraPos.z)
										);
	}

	public void FindNewTarget() {
		m_targetObject = GameObject.FindGameObjectWithTag("ball"); 
	}

	public IEnumerator IntroCameraDelay(float secs) {
		introMove = false;
		introWaiting = true;

	    yield return new WaitForSeconds(secs);
	    
	    introMove = true;
		introWaiting = false;
	}
}
