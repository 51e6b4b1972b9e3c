/*
 * Moves each background layer against the camera's movement once per frame in LateUpdate, scaled
 * by the layer's depth, at half strength vertically, and eased by the smoothing factor.
 */
using UnityEngine;

public class ParallaxController : MonoBehaviour {
	public Vector3 prevCameraPos;
	public Transform[] layers;
	public float smoothing;
	private float[] layerScales;
	private Vector3[] startPos = new Vector3[5];
	// Use this for initialization
	void Start () {
		layerScales = new float[layers.Length];
		prevCameraPos = this.transform.position;
		for (int i = 0; i < layers.Length; i++) {
			// The scale is -z/2. A layer at z = -2 gets 1, so a camera step of +1 in x shifts it
			// by -1 in x before smoothing. A positive z gives a negative scale.
			layerScales[i] = layers[i].transform.position.z * -1 * 0.5f;
			float xOfs = (startPos[i].x - prevCameraPos.x) * layerScales[i];
			float parallaxX = layers[i].position.x + xOfs;
			float yOfs = (startPos[i].y - prevCameraPos.y) * (layerScales[i] * 0.5f);
			float parallaxY = layers[i].position.y + yOfs;
			Vector3 targetPosition = new Vector3(parallaxX, parallaxY, layers[i].position.z);
			layers[i].position = Vector3.Lerp(layers[i].position, targetPosition, smoothing);
		}
	}

	void LateUpdate () {
		for (int i = 0; i < layers.Length; i++) {
			float xOfs = (prevCameraPos.x - this.transform.position.x) * layerScales[i];
			float parallaxX = layers[i].position.x + xOfs;
			float yOfs = (prevCameraPos.y - this.transform.position.y) * (layerScales[i] * 0.5f);
			float parallaxY = layers[i].position.y + yOfs;
			Vector3 targetPosition = new Vector3(parallaxX, parallaxY, layers[i].position.z);
			layers[i].position = Vector3.Lerp(layers[i].position, targetPosition, smoothing);
		}
		// This is stored after the loop so that the next frame measures only that frame's camera
		// movement.
		prevCameraPos = this.transform.position;
	}
}
