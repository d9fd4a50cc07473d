/*
 * Sends a support mail with device and user details in the body and diagnostic files attached. The
 * public Show builds the localized subject and body, then hands them to the private Show. If the
 * device can send mail, the private Show writes a save-data snapshot and up to a few gzipped log
 * files into the temporary cache directory and passes their paths to the mail plugin. Otherwise it
 * opens a confirm window and calls onFail once that window closes. The error info is kept in a
 * field so the snapshot step can include it.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// サポートメール関連マネージャー
/// </summary>
public class SupportMailManager : MonoBehaviourSingleton<SupportMailManager>
{
    /// <summary>
    /// ログファイル添付の上限
    /// </summary>
	private readonly int ATTACH_LOGFILE_MAX = 2;

    /// <summary>
    /// エラー診断
    /// </summary>
    private SgApiErrorInfo _errorInfo = null;

	//-------------------------------------------------------------------
	// Method.
	//-------------------------------------------------------------------

	public SupportMailManager ()
	{
    }

    #region 件名と本文

    /// <summary>
    /// 件名取得
    /// </summary>
    /// <returns> 件名 </returns>
    private string GetSubject()
    {
        return GameDefine.GetLocalString("SUPPORT_MAIL_SUBJECT");
    }

    /// <summary>
    /// 本文取得
    /// </summary>
    /// <returns></returns>
    private string GetBody()
    {
        string name;
        string openId;

        // When no user status is loaded, localized placeholder strings take the place of the name
        // and id.
        if (DataManager.GetUserStatus() != null)
        {
            name = DataManager.GetUserStatus().name;
            openId = DataManager.GetUserStatus().openId.ToString();
        }
        else
        {
            name = GameDefine.GetLocalString("SUPPORT_MAIL_NAME_NOTHING");
            openId = GameDefine.GetLocalString("SUPPORT_MAIL_ID_NOTHING");
        }
            
        // The body format string is filled in this order: model, bundle version, OS version, user
        // name, openId.
        return GameDefine.GetLocalString("SUPPORT_MAIL_BODY",
            DeviceInfo.Model,
            DeviceInfo.BundleVersion,
            DeviceInfo.OSVersion,
            name,
            openId);
    }

    #endregion 件名と本文

    /// <summary>
    /// サポートメール送信
    /// </summary>
    /// <param name="onComplete"> 完了時のコールバック </param>
    /// <param name="onFail"> 失敗時のコールバック </param>
    public void Show(Action onComplete = null, Action onFail = null, SgApiErrorInfo errorInfo = null)
    {
        this.Show(this.GetSubject(), this.GetBody(), onComplete, onFail, errorInfo);
    }

	/// <summary>
	/// メール送信
	/// </summary>
    private void Show(string subject, string body, Action onComplete = null, Action onFail = null, SgApiErrorInfo errorInfo = null)
    {
        // This must be stored before CreateAttachFile runs below, because that method reads
        // _errorInfo to build the save snapshot.
        _errorInfo = errorInfo;

        string receiver = GameDefine.CONTACT_MAIL_ADDRESS;
        bool needsToReceiveComplition = false;

        // 改行コードにエスケープ処理
        body = body.Replace("\\n", "\n");

        // メールの送信可能チェック
        if (MailComposeViewPlugin.Instance.CanSendMail())
        {
		    // Attachments are only written when mail can be sent, so the cannot-send path leaves
		    // no files behind.
		    var attachFilePath = CreateAttachFile(CreateAttachFileWorkDirectory());
		    // The callback does not inspect the result: both branches run onComplete when it was
		    // given.
		    MailComposeViewPlugin.Instance.Show(receiver, subject, body, needsToReceiveComplition, attachFilePath, result =>
		    {
                string error = null;
                Action action = onComplete;

		        if (!string.IsNullOrEmpty(error))
		        {
                    if (action != null)
                    {
		                action();
		            }
		        }
		        else
		        {
		           if (action != null)
                   {
                       action();
                   }
		        }
            });
        }
        else
        {
            // Cannot-send fallback: a one-button window on the top UI root, with its layer set to
            // 15 like the other confirm windows here.
            ConfirmWindow cw = CommonWindowBase.Create<ConfirmWindow>(GameUtility.GetTopUIRootObject());
            cw.gameObject.layer = 15;
            cw.MainText = GameDefine.GetLocalString("SUPPORT_MAIL_CAN_NOT_SEND_MAIL_MSG");
            cw.AddButtonData( ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, (ConfirmWindow okCw) =>
            {
                // endAction is set before Close so that onFail runs only after the window has
                // finished closing.
                okCw.endAction = () =>
                {
                    if (onFail != null)
                    {
                        onFail();
                    }
                };
                okCw.Close();
            }, 0);
            cw.Open();
        }
    }

    /// <summary>
    /// 添付ファイル作成
    /// </summary>
    /// <param name="workDir"></param>
    /// <returns></returns>
    private string[] CreateAttachFile(string workDir)
    {
        List<string> attachList = new List<string>();

        // With no user status the id is empty, so file names carry no id and the log prefix below
        // is dropped.
        string openId = DataManager.GetUserStatus() != null ? DataManager.GetUserStatus().openId.ToString() : string.Empty; 

        string nowTimeStr = DataManager.GetNowTime().ToString("yyyy-MM-dd HH:mm:ss,fff");
        // セーブデータ作成 ( SupportDatデータ )
        string supportSaveFilePath = "support.dat" + nowTimeStr + openId;
        // The name is "support.dat", then the millisecond timestamp, then the openId, all placed
        // in workDir.
        supportSaveFilePath = System.IO.Path.Combine(workDir, supportSaveFilePath);
        SaveDataManager.Instance.SupportCreateSave(supportSaveFilePath, _errorInfo);
        attachList.Add(supportSaveFilePath);

        // ログ取得
        string[] logFilesPath = MonoBehaviourSingleton<Logger>.Instance.GetLogFiles();
        // With no log files, only the save snapshot is attached.
        if (logFilesPath == null || logFilesPath.Length == 0)
        {
            return attachList.ToArray();
        }

        // ログ出力状態を無効にしてから添付ファイルを作成しないと
        // 添付ファイル作るのに失敗してるのにログがたまっていってしまう
        MonoBehaviourSingleton<Logger>.Instance.DisableLog();      

        // For openId 123, a log file "a.log" becomes "123.a.log.gz"; with no id it becomes
        // "a.log.gz".
        string speStr = string.IsNullOrEmpty(openId) ? string.Empty : openId + ".";
        for (int i = 0; i < logFilesPath.Length; ++i)
        {
            string gzipPath = speStr + Path.GetFileName(logFilesPath[i]) + ".gz";
            gzipPath = System.IO.Path.Combine(workDir, gzipPath);
            // A file that fails to compress is left out but still counts toward the loop limit.
            if (GZipUtil.Compress(logFilesPath[i], gzipPath))
            {
                attachList.Add(gzipPath);
            }
            // The check runs after index i is handled, so with ATTACH_LOGFILE_MAX = 2 the indexes
            // 0, 1 and 2 are processed before the loop stops.
            if (i == ATTACH_LOGFILE_MAX)
            {
                break;
            }
        }
        // ログの出力を解除
        MonoBehaviourSingleton<Logger>.Instance.EnableLog();           

        return attachList.ToArray();
    }

    /// <summary>
    /// 添付ファイル作成ワークディレクトリ作成
    /// </summary>
    /// <returns></returns>
    private string CreateAttachFileWorkDirectory()
    {
        // Unity's per-app temporary cache directory; files written here are not kept in a
        // subfolder.
        return Application.temporaryCachePath;
    }
    
}
