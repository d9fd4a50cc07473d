/*
 * Singleton that hooks the Unity log callback while enabled and offers a static Log that puts a
 * timestamp header line before each message.
 */
using UnityEngine;

namespace TalsaRa
{
	public class SimpleLogger : MonoBehaviourSingleton<SimpleLogger> {
		public void OnEnable()
		{
			Application.RegisterLogCallback(HandleLog);
		}

		public void OnDisable()
		{
			Application.RegisterLogCallback(null);
		}
		
		void HandleLog(string logString, string stackTrace, LogType type)
		{
			// Builds a line of UTC time, log type and message, and appends the stack trace for
			// every type other than plain Log.
			string LogText = System.DateTime.UtcNow.ToString("HH:mm:ss") + " " + type +" :\t" +  logString;
			if(type != LogType.Log)
			LogText += "\n\tstackTrace :\n" + stackTrace;
		}

		private void _Log(object message)
		{
			System.Text.StringBuilder builder = new System.Text.StringBuilder ();
			builder.Append ("=== ").Append (TimeUtility.ConvertUnixToJST (TimeUtility.GetLocalUnix ()).ToString ()).Append(" ===").AppendLine();
			builder.Append (message);
			Debug.Log(builder.ToString());
		}
		
		public  static void Log(object message)
		{
			Instance._Log(message);
		}
	}
}
