/*
 * Abstract MonoBehaviour base for plugins, holding the name, version, manager-assigned id and
 * debug flag shared by subclasses; the getters return the protected fields as subclasses set them.
 */
using UnityEngine;

public abstract class PluginProtocol : MonoBehaviour
{
    protected string _pluginName;
    protected string _pluginVersion;
    protected int _pluginId;
    protected bool _debug;

    protected PluginProtocol()
    {
    }

    public string GetPluginName()
    {
        return _pluginName;
    }

    public string GetPluginVersion()
    {
        return _pluginVersion;
    }

    public void SetDebugMode(bool debug)
    {
        _debug = debug;
    }
}
