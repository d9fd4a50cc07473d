/*
 * Writes timestamped lines to a log file under Application.dataPath and drops lines less severe
 * than the configured level. Open only records the path. The StreamWriter is created lazily by the
 * first accepted line; that first time it truncates the file, and after Close it reopens in append
 * mode. Awake opens the serialized default file, and OnDestroy flushes and closes the stream.
 */
using System;
using System.IO;
using UnityEngine;

public class LogWriter : MonoBehaviour
{
	//
	// # enum
	//

	public enum LogLevel
	{
		/// <summary>
		/// Lower numbers are more severe. WriteLine keeps a line when its level is at or below
		/// _logLevel, and WRITE_DEFAULT has the same value as INFO.
		/// </summary>
		FATAL = 0,
		ERROR = 1,
		WARN = 2,
		INFO = 3,
		DEBUG = 4,
		TRACE = 5,
		WRITE_DEFAULT = INFO,

	}

	//
	// # serialized as field
	//

	/// <summary>
	/// 初期化時に開くログファイル名
	/// </summary>
	[SerializeField] private string				_defaultLogFile;

	[SerializeField] private LogLevel			_logLevel = LogLevel.INFO;
    public LogLevel logLevel 
	{ 
		get { return _logLevel; }
		set { _logLevel =  value;}
	}
	//
	// # private
	//

	private string _filePath;
	private FileInfo _fileInfo;
	private StreamWriter _streamWriter;
	/// <summary>
	/// False until the first stream is created, so only that first stream truncates the file; after
	/// Close, the next write reopens it in append mode.
	/// </summary>
	private bool _appendText = false;	

	//
	// # GameObject メソッド
	//
	private void Awake()
	{
		if (!String.IsNullOrEmpty(_defaultLogFile))
		{
			Open(_defaultLogFile);
		}
	}

	private void OnDestroy()
	{
		Close();
	}

	//
	// # public メソッド
	//

	/// <summary>
	/// 指定したファイルを開く
	/// </summary>
	/// <param name="fileName">ファイル名</param>
	/// <returns>true: 成功, false: 失敗</returns>
	public bool Open(string fileName)
	{
		if (_fileInfo != null)
		{
			Debug.LogError("LogWriterBase: already open file.");
			return false;
		}

		// The name is concatenated without a separator: with a data path of "/x/Assets",
		// "/log.txt" gives "/x/Assets/log.txt", while "log.txt" gives "/x/Assetslog.txt".
		_filePath = Application.dataPath + fileName;
		_fileInfo = new FileInfo(_filePath);
		Debug.Log("logfile opened. " + _filePath);

		return true;
	}

	/// <summary>
	/// ログファイルに1行追記する。
	/// </summary>
	/// <param name="line">書き込み文字列</param>
	public bool WriteFatal(String line)
	{
		return WriteLine(LogLevel.FATAL, line);
	}
	public bool WriteError(String line)
	{
		return WriteLine(LogLevel.ERROR, line);
	}
	public bool WriteWarn(String line)
	{
		return WriteLine(LogLevel.WARN, line);
	}
	public bool WriteInfo(String line)
	{
		return WriteLine(LogLevel.INFO, line);
	}
	public bool WriteDebug(String line)	
	{
		return WriteLine(LogLevel.DEBUG, line);
	}
	public bool WriteTrace(String line)
	{
		return WriteLine(LogLevel.TRACE, line);
	}
	public bool WriteLine(LogLevel level, String line)
	{
		// Example: with _logLevel at INFO (3), a DEBUG (4) line is above it, so it is skipped
		// while still reporting success.
		if (level > _logLevel)
			return true;
		if (_fileInfo == null)
		{
			Debug.LogError("LogWriterBase: file not open.");
			return false;
		}
		if (_streamWriter == null)
		{
			// ファイルをセットアップする。
			if (_appendText)
			{
				_streamWriter = _fileInfo.AppendText();
			}
			else
			{
				_streamWriter = _fileInfo.CreateText();
				_appendText = true;
			}
		}

		// 書き込む

		_streamWriter.WriteLine(GetHeader() + line);

		return true;
	}

	/// <summary>
	/// 書き込みバッファをフラッシュする
	/// </summary>
	public void Flush()
	{
		if (_streamWriter != null)
		{
			_streamWriter.Flush();
		}
	}

	/// <summary>
	/// ロギングを終了する。
	/// </summary>
	public void Close()
	{
		if (_streamWriter != null)
		{
			// フラッシュして閉じる
			_streamWriter.Flush();
			_streamWriter.Close();
			// _fileInfo is left set, so Open keeps refusing a new file, while the next WriteLine
			// reopens this one for appending.
			_streamWriter = null;

			Debug.Log("logfile closed. " + _filePath);
		}
	}

	//
	// # ユーティリティ
	//



	private string GetHeader()
	{
		// DateTime.Now.ToString uses the current culture's format, so the header text differs
		// between device locales.
		string header = "[" + DateTime.Now.ToString() + "]:";
		return header;
	}
}
