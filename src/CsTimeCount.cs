/*
 * Counts elapsed time each frame in a coroutine, shows whole seconds on the attached UILabel as
 * "00:ss", and calls TouchRecordBtn on the parent's CsRecordingManager once the time passes 30
 * seconds.
 */
using UnityEngine;
using System.Collections;

public class CsTimeCount : MonoBehaviour
{
	UILabel label;

	float time;

	float timeLag = 0.1f;

	void Awake()
	{
		label = GetComponent<UILabel>();
	}
	public void TimeCountStart()
	{
		this.gameObject.SetActive(true);
		// Started by string name so that TimeCountStop can end it with StopCoroutine("TimeCount").
		StartCoroutine("TimeCount");
	}
	public void TimeCountStop()
	{		
		StopCoroutine("TimeCount");
	}
	public void TimeCountReset()
	{
		time = 0;
		label.text = "00:00";
		this.gameObject.SetActive(false);
	}
	public float GetTime()
	{
		return time;
	}

	IEnumerator TimeCount()
	{
		while(true)
		{
			time += Time.deltaTime;
			// Truncates to whole seconds: 7.83 shows as "00:07" and 12.4 as "00:12".
			float _second = (int)time;
			if (_second < 10)
			{
				label.text = "00:0" + _second;
			}
			else
			{
				label.text = "00:" + _second;
			}
			
			if(time > 30)
			{
				transform.parent.GetComponent<CsRecordingManager>().TouchRecordBtn();
			}
			yield return null;
		}
	}
}
