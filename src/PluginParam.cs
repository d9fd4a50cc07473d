/*
 * Holds one int, float, bool or string value, together with a tag naming which kind was given, or
 * the Null tag when built with no argument.
 */
using UnityEngine;

public class PluginParam
{
    public enum ParamType{
        Null,
        Int,
        Float,
        Bool,
        String,
        Map
    }

    /// <summary>
    /// The tag and value are set only by the constructors and no setter exists, so an instance does
    /// not change after construction.
    /// </summary>
    private ParamType _type;
    private int _intValue;
    private float _floatValue;
    private bool _boolValue;
    private string _strValue;
    public PluginParam()
    {
        _type = ParamType.Null;
    }

    public PluginParam(int intValue)
    {
        _intValue = intValue;
        _type = ParamType.Int;
    }

    public PluginParam(float floatValue)
    {
        _floatValue = floatValue;
        _type = ParamType.Float;
    }

    public PluginParam(bool boolValue)
    {
        _boolValue = boolValue;
        _type = ParamType.Bool;
    }

    public PluginParam(string strValue)
    {
        _strValue = strValue;
        _type = ParamType.String;
    }

    public ParamType GetCurrentType()
    {
        return _type;
    }
    
    /// <summary>
    /// Getters do not check the tag: asking for a kind other than the stored one returns that
    /// field's default, such as 0, 0f, false or null.
    /// </summary>
    public int GetIntValue()
    {
        return _intValue;
    }

    public float GetFloatValue()
    {
        return _floatValue;
    }

    public bool GetBoolValue()
    {
        return _boolValue;
    }

    public string GetStringValue()
    {
        return _strValue;
    }
}
