/*
 * Keeps the required light off for an optional delay, then fades it from its starting intensity to
 * finalIntensity over duration seconds. After the fade it destroys the object if autodestruct is
 * set.
 */
using UnityEngine;
[RequireComponent (typeof(Light))]

public class CFX_LightIntensityFade : MonoBehaviour {

	public float duration = 1.0f;
	public float delay;
	public float finalIntensity;

	float baseIntensity;
    public bool autodestruct;

	// Use this for initialization
	void Start () {
			baseIntensity = light.intensity;

		if (delay > 0) {
			light.enabled = false;
				}
		}

	float lifetime;
	// Update is called once per frame
	void Update () {
		if (delay > 0) {
						delay -= Time.deltaTime;
						if (delay <= 0) {
								light.enabled = true;
						}
						return;
				}

		// For example, duration 2 with lifetime 0.5 puts the intensity a quarter of the way to the
		// final value.
		if (lifetime / duration < 1.0f) {
						light.intensity = Mathf.Lerp (baseIntensity, finalIntensity, lifetime / duration);
						lifetime += Time.deltaTime;
				}
		else if(autodestruct) {
            Destroy(gameObject);
		}
		}
}
