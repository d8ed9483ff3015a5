/*
 * Gets a push registration id once at start and hands it to CsAppManager on request. Start
 * subscribes to the success event before register is called, and the coroutine checks each frame
 * until the event fills registrationId; Register and UnRegister do nothing until then.
 */
using UnityEngine;
using System.Collections;

public class CsPushTokenManager : MonoBehaviour
{
	string registrationId;
	string deviceToken;
	
	CsAppManager appManager;

	bool isSetToken;

	string senderId = "YOUR_GCM_SENDER_ID";
	
	void Start()
	{
		appManager = gameObject.GetComponent<CsAppManager>();
		
		deviceToken = string.Empty;
		registrationId = string.Empty;
		
		isSetToken = false;
		
		Prime31.GoogleCloudMessagingManager.registrationSucceededEvent += registrationSucceededEvent;
		StartCoroutine("GenerateUUID");
	}
	
	IEnumerator GenerateUUID()
	{
		Prime31.GoogleCloudMessaging.register(senderId);
		while(registrationId == string.Empty)
		{
			yield return null;
		}
		isSetToken = true;
	}

	public void Register()
	{
		if(isSetToken)
			appManager.RegisterDeviceUUID(registrationId);
	}
	
	public void UnRegister()
	{
		if(isSetToken)
			appManager.UnregisterDeviceUUID(registrationId);
	}


	void registrationSucceededEvent( string _registrationId )
	{
		registrationId = _registrationId;
	}

}
