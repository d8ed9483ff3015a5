/*
 * Calls CheckSmoke on the CsVoiceEffect found through SetVoiceEffect when this object is
 * destroyed.
 */
using UnityEngine;

public class CsCheckSmoke : MonoBehaviour {
	public CsVoiceEffect smokeEffect;

	public void SetVoiceEffect( Transform _voiceEffect ) {
		smokeEffect = _voiceEffect.GetComponent<CsVoiceEffect>();
	}

	void OnDestroy() {
		smokeEffect.CheckSmoke();
	}
}
