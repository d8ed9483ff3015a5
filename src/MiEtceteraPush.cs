/*
 * Schedules Android local notifications through Prime31's Etcetera plugin and remembers each
 * pending one in PlayerPrefs, so it can be cancelled or replaced later. Message texts come from
 * MiLanguageManager entries 2001 to 2007, sorted into start, evening and share lists in Start,
 * which then schedules the evening reminder. pushType is shared state: each scheduler sets it
 * before SetLocalPush, which saves the record under that key as
 * "id,year:month:day:hour:minute:second". One record is kept per key, and StartPush clears every
 * notification before setting its own.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;

public class MiEtceteraPush : MonoBehaviour {

    /// <summary>
    /// PlayerPrefs key under which the next SetLocalPush stores its record.
    /// </summary>
    string pushType;
    
    
    private MiLanguageManager langManager;




	public List<string> startPushList = new List<string>();
	public List<string> eveningPushList = new List<string>();
	public List<string> sharePushList = new List<string>();

    int localNotificationId;
    int localNotificationId_10;

	// Use this for initialization
	void Start () {

		// Needs MiLanguageManager on the same GameObject; its Awake has loaded the localization
		// table before this Start runs.
		langManager = GetComponent<MiLanguageManager> ();

		pushType = string.Empty;

		SetPushContent ();
		EveningPush ();
	}

	
	void SetPushContent()
	{
		startPushList.Add(langManager.GetLocalization(2001));

		eveningPushList.Add(langManager.GetLocalization(2002));
		eveningPushList.Add(langManager.GetLocalization(2003));
		eveningPushList.Add(langManager.GetLocalization(2004));
		eveningPushList.Add(langManager.GetLocalization(2005));
		eveningPushList.Add(langManager.GetLocalization(2006));

		sharePushList.Add(langManager.GetLocalization(2007));
	}


	/// <summary>
	/// Schedules a five-second notification and keeps its id so LocalPushCancelTest can cancel it;
	/// the ten-second pair below works the same way.
	/// </summary>
	public void LocalPushTest()
	{
        localNotificationId = EtceteraAndroid.scheduleNotification(5, "Notification Title - 5 Seconds",
			                                                                            "The subtitle of the notification",
			                                                                            "Ticker text gets ticked",
			                                                                            "five-second-note", -1);
	}


    public void LocalPushTest_10()
    {
        localNotificationId_10 = EtceteraAndroid.scheduleNotification(10, "Notiifcation Title - 10 Seconds",
                                                                        "The subtitle of the notification",
                                                                        "Ticker text gets ticked",
                                                                        "ten-second-note", -1);
    }

    public void LocalPushCancelTest()
    {
        EtceteraAndroid.cancelNotification( localNotificationId );
    }


    public void LocalPushCancelTest_10()
    {
        EtceteraAndroid.cancelNotification(localNotificationId_10);
    }

	public void SetLocalPush(long time , string content)
	{
		// The content fills the subtitle and ticker text as well. The returned id and the fire
		// time, now plus time seconds, are saved under the current pushType.
		int notif = EtceteraAndroid.scheduleNotification(time, "ZiZi Voice", content, content, content, -1);
		SetPrefInfo (pushType, notif, (int)time);
	}

	void CancelNotifByPlayerpref( string prefInfo )
	{
		string[] str = new string[2];
		string[] str2 = new string[6];

		// Only the id before the comma is used to cancel.
		str = prefInfo.Split(new char[] {','} );
		str2 = str [1].Split (new char[] { ':' });

		EtceteraAndroid.cancelNotification(System.Convert.ToInt32(str[0]));
	}

	public void CancelAllNotif()
	{
		EtceteraAndroid.cancelAllNotifications();
	}

	public void EveningPush()
	{
		//setting push time
		int hour, min , sec;
		int nowHour = System.DateTime.Now.Hour;
		int nowMin = System.DateTime.Now.Minute;
		int nowSec = System.DateTime.Now.Second;

		// Seconds until the next 18:30. At 10:15:20 this gives hour 8, min 15 and sec 40, and min
		// becomes 14 after the decrement below. The total is 29680 seconds, landing exactly on
		// 18:30:00. At 18:30 or later the hour wraps by 24, so the next day's 18:30 is used.
		hour = 18 - nowHour;
		min = 30 - nowMin;
		sec = 60 - nowSec;

		if (hour < 0)
			hour += 24;
		if (hour == 0 && min <= 0) 
			hour += 24;
		if (min < 0) {
			min += 60;
			hour--;
		}

		// sec counts up to a full 60, so one minute is taken back here to balance it.
		min--;

		long time = hour * 60 * 60 + min * 60 + sec;

		// Random.Range with int arguments excludes the upper bound, so randVal is a valid index
		// into a non-empty list.
		int randVal = Random.Range (0, eveningPushList.Count);

		pushType = "evening";

		// Any earlier evening reminder is cancelled and its record removed, so each Start replaces
		// it instead of stacking another.
		if (PlayerPrefs.GetString (pushType) != string.Empty) {
			CancelNotifByPlayerpref (PlayerPrefs.GetString (pushType));
			PlayerPrefs.DeleteKey (pushType);
		}

		SetLocalPush (time, eveningPushList [randVal]);
	}

	public void StartPush()
	{
		long time = (long)86400;
		int randVal = Random.Range (0, startPushList.Count);

		pushType = "start";

		// Clears every pending notification, including evening and share, and the share record,
		// then schedules one 24 hours ahead.
		CancelAllNotif ();
		PlayerPrefs.DeleteKey ("share");

		SetLocalPush (time, startPushList [randVal]);
	}

	public void SharePush()
	{
		// 3600 seconds places the share reminder one hour ahead.
		long time = (long)3600;
		int randVal = Random.Range (0, sharePushList.Count);

		pushType = "share";

		// No new share reminder while one is still pending; one whose time has passed has fired.
		if (PlayerPrefs.GetString (pushType) == string.Empty || FireTime (PlayerPrefs.GetString (pushType)) <= System.DateTime.Now) {
			SetLocalPush (time, sharePushList [randVal]);
		}
	}

	public void SharePushCancel()
	{
		pushType = "share";
		
		// The PlayerPrefs key goes with the reminder, so the next SharePush schedules a new one.
		if (PlayerPrefs.GetString (pushType) != string.Empty) {
			CancelNotifByPlayerpref( PlayerPrefs.GetString (pushType) );
			PlayerPrefs.DeleteKey (pushType);
		}

	}

	System.DateTime FireTime( string prefInfo )
	{
		// The local time after the comma, as SetPrefInfo saves it.
		string[] str2 = prefInfo.Split(new char[] {','} )[1].Split (new char[] { ':' });
		return new System.DateTime(System.Convert.ToInt32(str2[0]), System.Convert.ToInt32(str2[1]), System.Convert.ToInt32(str2[2]),
		                           System.Convert.ToInt32(str2[3]), System.Convert.ToInt32(str2[4]), System.Convert.ToInt32(str2[5]));
	}

	void SetPrefInfo(string type ,int notif, int time)
	{
		// The fire time is recorded in local time, which FireTime later compares with
		// DateTime.Now.
		System.DateTime counterTime = System.DateTime.Now.AddSeconds ((double)time);
		// This format is what FireTime and CancelNotifByPlayerpref split apart. Save flushes it so
		// the record outlives the app process.
		PlayerPrefs.SetString (type , notif + "," + counterTime.Year + ":" + counterTime.Month + ":" + counterTime.Day + ":" + counterTime.Hour + ":" + counterTime.Minute + ":" + counterTime.Second);
		PlayerPrefs.Save ();
	}
}
