using System;
using UnityEngine;

/// <summary>
/// ロガーラッピング
/// </summary>
[RequireComponent(typeof(Logger))]
public class UchihimeLogger : MonoBehaviourSingleton<UchihimeLogger>
{
    /// <summary>
    /// ロガー
    /// </summary>
    private Logger _logger;

	/// <summary>
	/// Logger is cached at wake-up; RequireComponent keeps one on the same object.
	/// </summary>
	protected override void SingletonAwake ()
	{
        base.SingletonAwake();
        _GetLogger();
	}

    private void Start()
    {
        // Each scene change is logged as SCENE_CHANGE, a tab, then the scene name.
        GameManager.Instance.sceneChangeNotificationDelegate += SceneChenge;
    }

    #region Interface

    /// <summary>
    /// SCENE_CHANGE ログ
    /// </summary>
    /// <param name="sceneName"> シーン名 </param>
    private void SceneChenge(string sceneName)
    { 
        this.Log("SCENE_CHANGE\t{0}", sceneName);
    }

    /// <summary>
    /// 通常ログ
    /// </summary>
    /// <param name="msg"></param>
    public void Log(string msg)
    {
        _Log(Logger.LogLevel.INFO, msg);
    }

    /// <summary>
    /// 通常ログ
    /// </summary>
    /// <param name="format"> フォーマット </param>
    /// <param name="objs"></param>
    public void Log(string format, params object[] objs)
    {
        _Log(Logger.LogLevel.INFO, format, objs);
    }

    /// <summary>
    /// エラーログ
    /// </summary>
    /// <param name="msg"></param>
    public void ErrorLog(string msg)
    {
        _Log(Logger.LogLevel.ERROR, msg);
    }

    /// <summary>
    /// エラーログ
    /// </summary>
    /// <param name="format"> フォーマット </param>
    /// <param name="objs"></param>
    public void ErrorLog(string format, params object[] objs)
    {
        _Log(Logger.LogLevel.ERROR, format, objs);
    }

    #endregion Interface

    #region Private

    /// <summary>
    /// ログ
    /// </summary>
    /// <param name="level"> ログ水準 </param>
    /// <param name="msg"></param>
    private void _Log(Logger.LogLevel level, string msg)
    {
        try
        {
            // Every line gets the open ID prefix, e.g. ID 42 and "boot" give "OID:42\tboot".
            _GetLogger().Log(level, string.Format("OID:{0}\t{1}", _GetOpenId(), msg));
        }
        catch (Exception e)
        {
            // Failures are swallowed so logging never throws to the caller; only the exception
            // type is reported.
            Debug.LogError("UchihimeLogger Error " + e.GetType().FullName);
        }
    }

    /// <summary>
    /// ログ
    /// </summary>
    /// <param name="level"> ログ水準 </param>
    /// <param name="format"> フォーマット </param>
    /// <param name="objs"></param>
    private void _Log(Logger.LogLevel level, string format, params object[] objs)
    {
        _Log(level, string.Format(format, objs));
    }

    /// <summary>
    /// ロガー取得
    /// </summary>
    /// <returns> ロガー </returns>
    private Logger _GetLogger()
    {
        if (_logger == null)
        {
            _logger = GetComponent<Logger>();
        }
        return _logger;
    }

    /// <summary>
    /// OpenId 取得
    /// </summary>
    /// <returns></returns>
    private UInt64 _GetOpenId()
    {
        // 0 when no user status exists yet, e.g. before login.
        return DataManager.GetUserStatus() != null ? DataManager.GetUserStatus().openId : 0; 
    }

    #endregion Private
}
