/*
 * Static helpers that schedule and clear local notifications through PushControl and read the
 * device token from NativePlatformManager.
 */
using UnityEngine;

public class UchihimeNotificatonService
{
	private static UchihimeSerializer<System.Collections.Generic.List<int>> m_LocalNotifications;

	static UchihimeNotificatonService()
	{
		Debug.Log("UchihimeNotificationService::UchihimeNotificatonService  start");
		// Created once, on first use of the class, with a file under the persistent data path.
		UchihimeNotificatonService.m_LocalNotifications = new UchihimeSerializer<System.Collections.Generic.List<int>>(Application.persistentDataPath + "/notification.dat");
	}

	public static void RegisterForRemoteNotificationTypes()
	{
	}

	public static void ScheduleLocalNotification(double sec, string mesg)
	{
		Debug.Log("AddLocalNotification. Heal Seconds:" + sec);
		// Seconds are truncated to int, so 90.7 schedules at 90.
		PushControl.SetLocalNotification((int)sec, mesg, false, "drawable/ic_launcher", 0);
	}

	public static void CancelNotifycation()
	{
		PushControl.ClearLocalNotification();
	}

	public static string GetDeviceToken()
	{
		return TalsaRa.MonoBehaviourSingleton<NativePlatformManager>.Instance.device_token;
	}
}
