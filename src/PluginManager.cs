/*
 * Keeps one persistent manager that asks a Java-side plugin manager to load and unload plugins and
 * routes its JSON replies back to callers. LoadPlugin records the plugin, registers a request
 * holding the caller's callback, and passes both ids as strings to the Java static method.
 * ResultPlugin handles a reply: a numeric requestId selects the stored callback, while a
 * non-numeric one is used as a method name for SendMessage.
 */
using UnityEngine;
using System.Collections.Generic;

public class PluginManager : MonoBehaviour
{
    public class PluginInfo
    {
        public int pluginId;
        public string pluginName;
    }

    public class RequestInfo
    {
        public int requestId;
        public int pluginId;
        public System.Action<string> action;
    }

    public class PluginResult
    {
        public string requestId;
        public int errorCode;
        public System.Object result;
    }
    
    public const string PLUGIN_MANAGER_PACKAGE_NAME = "jp.co.welbelia.gn.plugin.PluginManager";
    private static PluginManager s_instance;
    public static PluginManager instance
    {
        get { return s_instance; }
    }

    private int _pluginIdSeed;
    private int _requestIdSeed;
    private List<PluginInfo> _pluginInfoList = new List<PluginInfo>();
    private List<RequestInfo> _requestInfoList = new List<RequestInfo>();

    /// <summary>
    /// The first instance becomes the singleton and survives scene loads. A later instance destroys
    /// only this component, not its GameObject.
    /// </summary>
    private void Awake()
    {
        if (s_instance == null)
        {
            s_instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(this);
        }
    }
    
    /// <summary>
    /// Takes one JSON reply. For requestId "7", the callback of request 7 gets the result's text
    /// and request 7 is dropped from the list. For requestId "OnDone", SendMessage calls OnDone on
    /// this GameObject with that text.
    /// </summary>
    private void ResultPlugin(string message)
    {
        Debug.Log(message);

        if(string.IsNullOrEmpty(message))
        {
            return;
        }

        PluginResult result = null;
        int requestId = 0;
        string resultMessage = string.Empty;
        string selectorString = string.Empty;

        try
        {
            result = JsonFx.Json.JsonReader.Deserialize<PluginResult>(message);

            if(!int.TryParse(result.requestId, out requestId))
            {
                selectorString = result.requestId;
            }

            if(string.IsNullOrEmpty(selectorString))
            {
                requestId = int.Parse(result.requestId);
            }
            resultMessage = result.result.ToString();
        }
        catch(System.FormatException)
        {
            requestId = 0;
            resultMessage = string.Empty;
        }

        if(!string.IsNullOrEmpty(selectorString))
        {
            SendMessage(selectorString, resultMessage);
        }
        else
        {
            RequestInfo requestInfo = _requestInfoList.Find((RequestInfo s)=>{return s.requestId == requestId;});
            
            if(requestInfo != null)
            {
                if(requestInfo.action != null)
                {
                    requestInfo.action(resultMessage);
                }

                // A request is answered once and then removed, so a repeated reply with the same
                // id does nothing.
                _requestInfoList.Remove(requestInfo);
            }
        }
    }

    /// <summary>
    /// The returned id is the handle that UnloadPlugin expects. The callback fires when the reply
    /// carrying this load's request id arrives.
    /// </summary>
    public int LoadPlugin(string pluginName, System.Action<string> action)
    {
        PluginInfo pluginInfo = new PluginInfo();
        pluginInfo.pluginId = CreatePluginId();
        pluginInfo.pluginName = pluginName;
        _pluginInfoList.Insert(0, pluginInfo);

        RequestInfo info = CreateRequest(pluginInfo.pluginId, action);


        PluginManager_LoadPlugin(
            info.requestId.ToString(),
            pluginInfo.pluginId.ToString(),
            pluginInfo.pluginName
        );

        return pluginInfo.pluginId;
    }

    /// <summary>
    /// Returns false when the id is unknown, which includes an id that was already unloaded. In
    /// that case no native call is made.
    /// </summary>
    public bool UnloadPlugin(int pluginId)
    {
        PluginInfo pluginInfo = _pluginInfoList.Find((PluginInfo s)=>{return s.pluginId == pluginId;});
        
        if(pluginInfo != null)
        {
            _pluginInfoList.Remove(pluginInfo);

            PluginManager_UnloadPlugin(
                string.Empty,
                pluginInfo.pluginId.ToString(),
                pluginInfo.pluginName
            );
        }

        return pluginInfo != null ? true : false;
    }

    /// <summary>
    /// Inserting at index 0 keeps the newest request first in the list.
    /// </summary>
    public RequestInfo CreateRequest(int pluginId, System.Action<string> action)
    {
        RequestInfo requestInfo = new RequestInfo();
        requestInfo.requestId = CreateRequestId();
        requestInfo.pluginId = pluginId;
        requestInfo.action = action;
        _requestInfoList.Insert(0, requestInfo);
        return requestInfo;
    }

    /// <summary>
    /// Ids start at 1 because a seed of 0 is stepped past. A seed that has wrapped negative is
    /// reset, so the sequence restarts at 1, 2, and so on.
    /// </summary>
    private int CreatePluginId()
    {
        if(_pluginIdSeed < 0)
        {
            _pluginIdSeed = 0;
        }

        if(_pluginIdSeed == 0)
        {
            _pluginIdSeed++;
        }

        int id = _pluginIdSeed;
        _pluginIdSeed++;
        return id;
    }

    private int CreateRequestId()
    {
        if(_requestIdSeed < 0)
        {
            _requestIdSeed = 0;
        }

        if(_requestIdSeed == 0)
        {
            _requestIdSeed++;
        }

        int id = _requestIdSeed;
        _requestIdSeed++;
        return id;
    }


    //
    // native
    //

    private static void PluginManager_LoadPlugin(string requestId, string pluginId, string pluginName)
    {
        AndroidJavaClass javaClass = new AndroidJavaClass(PLUGIN_MANAGER_PACKAGE_NAME);

        if(javaClass != null)
        {
            javaClass.CallStatic(
                "loadPlugin",
                requestId,
                pluginId,
                pluginName
            );
        }
    }

    /// <summary>
    /// Works like PluginManager_LoadPlugin but calls unloadPlugin. UnloadPlugin passes an empty
    /// request id here, so no callback is registered for an unload.
    /// </summary>
    private static void PluginManager_UnloadPlugin(string requestId, string pluginId, string pluginName)
    {
        AndroidJavaClass javaClass = new AndroidJavaClass(PLUGIN_MANAGER_PACKAGE_NAME);

        if(javaClass != null)
        {
            javaClass.CallStatic(
                "unloadPlugin",
                requestId,
                pluginId,
                pluginName
            );
        }
    }
}
