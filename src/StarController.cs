/*
 * Flies a reward star to its target point once SceneDirector reports "welldone". Each star decides
 * only once whether to fly: star 1 always flies, star 2 flies for 2 or 3 stars, and star 3 flies
 * only for 3 stars. A flying star moves at 15 units per second and spins 320 degrees per second.
 * It plays its particles and sparkle once within 1.5 units of the target. It stops within 0.05
 * units.
 */
using UnityEngine;

public class StarController : MonoBehaviour {
	public int starID;
	public GameObject targetPoint;
	public bool isActive;
	private bool isParticlePlayed;
	private bool isSetupDone;
	private Quaternion startRotation;
	[SerializeField]
	private GameObject sparkleObj;
	// Use this for initialization
	void Start () {
		startRotation = transform.rotation;
		isActive = false;
		isParticlePlayed = false;
		isSetupDone = false;
	}
	
	// Update is called once per frame
	void Update () {
		if (SceneDirector.instance.gameState == "welldone" && !isActive && !isSetupDone) {
			isSetupDone = true;
			if (starID == 1) {
				isActive = true;
			}

			if (starID == 2) {
				if ((SceneDirector.instance.rewardStarCount == 2) || (SceneDirector.instance.rewardStarCount == 3)) {
					isActive = true;
				}
			}

			if (starID == 3) {
				if (SceneDirector.instance.rewardStarCount == 3) {
					isActive = true;
				}
			}
		}

		if (isActive) {
			transform.position = Vector3.MoveTowards (transform.position, targetPoint.transform.position, 15f * Time.deltaTime);
			transform.Rotate (0, 0, 320 * Time.deltaTime);
			if ((Vector3.Distance(transform.position, targetPoint.transform.position) <= 1.5f) && (Vector3.Distance(transform.position, targetPoint.transform.position) > 0.05f)) {
				if (!isParticlePlayed) {
					isParticlePlayed = true;
					gameObject.GetComponent<ParticleSystem> ().Play ();
					sparkleObj.SetActive (true);
				}
			} else if (Vector3.Distance (transform.position, targetPoint.transform.position) <= 0.05f) {
				isActive = false;
				// This runs only on the stopping frame. At 60 fps, t is about 1.7 and Slerp clamps
				// it to 1, so the star snaps back to its start rotation.
				transform.rotation = Quaternion.Slerp (transform.rotation, startRotation, Time.deltaTime * 100f);
			}
		}
	}
}
