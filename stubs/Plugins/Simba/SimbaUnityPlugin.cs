// Stands in for the Simba analytics SDK's SimbaUnityPlugin: nothing to start.
public static class SimbaUnityPlugin
{
	public static void initial()
	{
	}
}
