/*
 * Unity component that registers itself with PluginManager under the name "PluginEarly" when it
 * starts and unregisters when destroyed. CreatePlugin attaches it to the manager's GameObject.
 * SendToPlugin asks the manager for a request entry holding the callback. It then passes the
 * request id, plugin id and message as strings to a static native entry point.
 */
using UnityEngine;

public class PluginEarly : PluginProtocol
{
    public PluginEarly()
    {
    }
    
    private void Start()
    {
        PluginManager pluginManager = PluginManager.instance;

        if(pluginManager != null)
        {
            // _pluginId keeps its default 0 until this runs, so requests made before Start carry
            // plugin id 0.
            _pluginId = pluginManager.LoadPlugin("PluginEarly", LoadResult);
        }
    }

    private void OnDestroy()
    {
        PluginManager pluginManager = PluginManager.instance;

        if(pluginManager != null)
        {
            pluginManager.UnloadPlugin(_pluginId);
        }
    }

    public static PluginEarly CreatePlugin()
    {
        PluginManager pluginManager = PluginManager.instance;

        if(pluginManager == null)
        {
            Debug.Log("PluginManager not found.");
            return null;
        }

        PluginEarly plugin = pluginManager.gameObject.AddComponent<PluginEarly>();
        return plugin;
    }

    public void SendToPlugin(string message, System.Action<string> action)
    {
        Debug.Log("SendToPlugin:" + message);
        PluginManager pluginManager = PluginManager.instance;

        if(pluginManager != null)
        {
            // The callback is handed to the manager with the request; this method itself never
            // invokes it.
            PluginManager.RequestInfo info = pluginManager.CreateRequest(_pluginId, action);

            PluginEarly_SendToPlugin(
                info.requestId.ToString(),
                info.pluginId.ToString(),
                message
            );

        }
    }

    private void LoadResult(string message)
    {
        Debug.Log("LoadResult:" + message);
    }

    //
    // native
    //

    private static void PluginEarly_SendToPlugin(string requestId, string pluginId, string message)
    {
    }
}
