// Stands in for the local-notification plug-in's PushControl: no notifications on this machine.
public static class PushControl
{
	public static void SetLocalNotification(int seconds, string message, bool sound, string icon, int id)
	{
	}

	public static void ClearLocalNotification()
	{
	}
}
