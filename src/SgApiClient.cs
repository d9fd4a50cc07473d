/*
 * Sends JSON POST requests through URLClient's HTTPClient and turns each reply into a typed object
 * or an SgApiErrorInfo, with subclasses supplying encryption, compression and JSON conversion.
 * Request checks reachability first. _RequestWithHTTPClient then stamps a retry count into the
 * body and passes a callback to _RequestOne, which starts a _SendOne coroutine or, when the active
 * count is at its limit, queues the call. Update starts one queued call per frame once a slot
 * frees. _Send stamps a send time, builds the body with CreateRequestBody, posts it and gives the
 * finished client to the callback, which decodes by ResponseProtocolType and status code and calls
 * at most one of onSuccess or onFail. The active count, the queue and _jsonErroMsg are shared by
 * all calls on the same component.
 */
using System;
using URLClient;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Diagnostics;
using System.Text;
using JsonFx.Json;
using ProtoBuf;
using static AndJsonDeserializer;

/// <summary>
/// Built by the response callback and handed to onFail; it carries the URL, the classified error
/// type, the status code, the decoded error body and the parsed server error object.
/// </summary>
public class SgApiErrorInfo
{
    public string url;
    public SgApiClient.ApiErrorType errorType;
    public long statusCode;
    public string responseJson;
    public string responseJsonMd5;
    public SgApiErrorResponseInfo responseInfo;
    public string errorMsg;
    public int retry;
    public string token;

    public GameDefine.ErrorActionType GetActionType()
    {
        // A missing error body or a type of 0 both mean no action.
        if(responseInfo == null || responseInfo.type == 0)
        {
            return GameDefine.ErrorActionType.NONE;
        }

        GameDefine.ErrorActionType actionType = GameDefine.ErrorActionType.NONE;
        try
        {
            // Casting an int to an enum never throws in C#, so any value passes through here even
            // if it is not a named member.
            actionType = (GameDefine.ErrorActionType)responseInfo.type;
        }
        catch { }
        return actionType;
    }

    public GameDefine.ApiErrorCode ErrorCode
    {
        get
        {
            GameDefine.ApiErrorCode actionType = GameDefine.ApiErrorCode.NONE;
            try
            {
                // The cast itself cannot throw; the catch is reached when responseInfo is null,
                // which logs "null" and leaves NONE as the result.
                actionType = (GameDefine.ApiErrorCode)responseInfo.code;
            }
            catch
            {
                UnityEngine.Debug.LogError("GameDefine.ApiErrorCode Enum.Parse Error: " + (responseInfo != null ? responseInfo.code.ToString() : "null"));
            }
            return actionType;
        }
    }
}

/// <summary>
/// Filled by JsonToObject from the body of a failed response, or built by hand for parse failures;
/// code and type feed ErrorCode and GetActionType.
/// </summary>
public class SgApiErrorResponseInfo : BaseResponseDto
{
    public int code;
    public int type;
    public string msg;
    public bool noErrorCode;
}

/// <summary>
/// SgのAPI用のダウンロード通信URLClientのラッパー
/// </summary>
public abstract class SgApiClient : MonoBehaviour
{
#region enum

    /// <summary>
    /// API通信でのエラー状態
    /// </summary>
    public enum ApiErrorType
    {
        /// <summary>通信不可/オフライン</summary>
        NETWORK_NOT_REACHABLE = 0,

        /// <summary>ステータスコードエラー(400～))</summary>
        HTTP_STATUS_CODE_ERROR,

        /// <summary>JSONパースエラー</summary>
        JSON_PARSE_ERROR,

        /// <summary>JSONのMD5エラー</summary>
        JSON_MD5_ERROR,

        /// <summary>タイムアウトエラー</summary>
        TIMEOUT_ERROR,

        /// <summary>タイムアウトリトライオーバーエラー</summary>
        TIMEOUT_RETRY_MAXIMUM_ERROR,

        /// <summary>システムメンテナンスエラー</summary>
        SYSTEM_MAINTENANCE,

        /// <summary>接続中断エラー（リクエストヘッダーはサーバーに到達したが、リクエストが完了していないとき）</summary>
        CONNECTION_LOST_ERROR, 

        /// <summary>その他のエラー</summary>
        OTHER_ERROR,
    }

    /// <summary>
    /// Chooses how a 200 body is turned into T; None and JsonFx both fall to the generic
    /// JsonToObject branch.
    /// </summary>
    public enum ResponseProtocolType
    {
        None = 0,
        JsonFx = 1,
        AndJson = 2,
        ProtocolBuffer = 3,
    }

#endregion // enum

#region Inspector Option

    /// <summary>
    /// 現在の同時通信数
    /// </summary>
    [SerializeField]
    private int _activeRequestCount;

    /// <summary>
    /// Reqeust同時通信最大数
    /// </summary>
    [SerializeField]
    private int _maxActiveRequest = 1;

    /// <summary>
    /// 通信タイムアウトデフォルト時間
    /// </summary>
    [SerializeField]
    private float _defaultTimeOut = 10f;

#endregion // Inspector Option

    /// <summary>
    /// リクエスト待機キュー
    /// </summary>
    System.Collections.Generic.Queue<RequestInfo> _requestQueue = new System.Collections.Generic.Queue<RequestInfo>();

    public event System.Action<string> beforeRequestProcess;
    public event System.Action<string> afterRequestProcess;

    protected virtual void Awake()
    {
    }

    /// <summary>
    /// At most one queued request starts per frame. _SendOne raises the active count on its first
    /// step, which StartCoroutine runs right away, so CanRequest sees the new count on the next
    /// frame.
    /// </summary>
    void Update()
    {
        //リクエスト待機キューの処理
        if(_requestQueue.Count > 0 && CanRequest())
        {
            RequestInfo requestInfo = _requestQueue.Dequeue();
            StartCoroutine(_SendOne(requestInfo.url, requestInfo.reqBody, requestInfo.header, requestInfo.timeoutSec, requestInfo.timeoutRetry, requestInfo.retry, requestInfo.onEnd));
        }
    }

    /// <summary>
    /// HTTPClientパターンによるリクエスト
    /// </summary>
    private void _RequestWithHTTPClient<T>(ResponseProtocolType protocolType = ResponseProtocolType.JsonFx,
        string url = null, Dictionary<string, object> data = null,
        Action<T> onSuccess = null, Action<SgApiErrorInfo> onFail = null, Dictionary<string, string> header = null,
        float timeoutSec = 0f, int timeoutRetry = 0, int retry = -1) where T : class
    {
        Stopwatch sw = new Stopwatch();
        sw.Start();

        // Only decides which timeout error type is reported later; no retry loop is started here.
        bool retryFlg = timeoutRetry > 0;
        BeforeRequestProcess(url);
        // The default of -1 becomes 0 on the first attempt, and that value is written into the
        // body as "retry", so data must be a dictionary the caller lets this code change.
        retry += 1;
        data["retry"] = retry;
        bool success = false;
        T retValue = null;
        _RequestOne(url, data, header, timeoutSec, timeoutRetry, retry,
        (HTTPClient client) =>
        {
            // _Send passes null when the request body came out empty. This path returns before
            // AfterRequestProcess, so afterRequestProcess is not raised for it.
            if(client == null)
            {
                //なにかしょうがないエラー
                SgApiErrorInfo _errorInfo = new SgApiErrorInfo();
                _errorInfo.url = url;
                _errorInfo.statusCode = 999;
                _errorInfo.errorType = ApiErrorType.OTHER_ERROR;
                if (onFail != null)
                {
                    onFail(_errorInfo);
                }
                return;
            }
            sw.Stop();
            sw.Reset();
            SgApiErrorInfo errorInfo = new SgApiErrorInfo();
            errorInfo.url = url;
            errorInfo.retry = retry;
            string json = null;
            errorInfo.responseJson = null;

            // The body is decoded before success is judged, because failed responses need their
            // error text for responseInfo.
            if(client.Response != null)
            {
                errorInfo.statusCode = client.Response.StatusCode;

                byte[] bytes = client.Response.ContentToBytes();
                // A null body leaves json null for the JSON protocols; ProtocolBuffer continues so
                // its raw bytes can be read later.
                if (bytes == null && protocolType != ResponseProtocolType.ProtocolBuffer)
                {
                    // 処理しない
                }
                else if (IsHttpStatusError(errorInfo.statusCode))
                {
                    json = ResponseBodyToStringError(bytes);
                    errorInfo.responseJson = json;
                }
                else if (protocolType != ResponseProtocolType.ProtocolBuffer)
                {
                    json = ResponseBodyToString(bytes);
                }
            }
            else
            {
                errorInfo.statusCode = 0;
            }

            // Success needs exactly status 200 and no client error. Any other 2xx, for example
            // 204, falls to the else branch and is reported as HTTP_STATUS_CODE_ERROR with no
            // responseInfo, because responseJson is only set for codes of 400 or more.
            if(client.IsDone && client.Error == null && client.Response != null && client.Response.StatusCode == 200)
            {
                sw.Reset();
                sw.Start();

                // Compares simple type names only, so any type named MasterDataDto matches,
                // whatever its namespace; the AndJson reader fills the DTO by ref and yields it
                // only when Deselialize reports success.
                if ( protocolType == ResponseProtocolType.AndJson && typeof(T).Name.Equals(typeof(MasterDataDto).Name) )
                {
                    MasterDataDto dto = new MasterDataDto();
                    AndJsonDeserializer.JsonReader reader = new AndJsonDeserializer.JsonReader(json);
                    if ( MasterDataDto.Deselialize(ref dto, reader))
                    {
                        retValue = dto as T;
                    }
                    sw.Stop();
                }
                else if (protocolType == ResponseProtocolType.AndJson && typeof(T).Name.Equals(typeof(AssetNewDto).Name))
                {
                    AssetNewDto dto = new AssetNewDto();
                    AndJsonDeserializer.JsonReader reader = new AndJsonDeserializer.JsonReader(json);
                    if (AssetNewDto.Deselialize(ref dto, reader))
                    {
                        UnityEngine.Debug.Log("-----------------------------" + typeof(T) + " :Success");
                        retValue = dto as T;
                    }
                    sw.Stop();
                }
                else if (protocolType == ResponseProtocolType.ProtocolBuffer)
                {
                    // バイナリで処理
                    byte[] b = client.Response.ContentToBytes();

                    if(b != null)
                    {
                        // UHProtoSerializerでデシリアライズ
                        var serializer = new UHProtoSerializer();
                        using (var ms = new MemoryStream(b, false))
                        {
                            retValue = serializer.Deserialize(ms, null, typeof(T)) as T;
                        }
                        sw.Stop();
                    }
                    else
                    {
                        UnityEngine.Debug.Log("---------------NODATA--------------Nullbytes---" + typeof(T));
                    }
                }
                else
                {
                    retValue = JsonToObject<T>(json);
                    sw.Stop();
                }

                // For ProtocolBuffer a null result is not a parse error: success is set and
                // onSuccess receives null.
                if (retValue == null && protocolType != ResponseProtocolType.ProtocolBuffer)
                {
                    errorInfo.errorType = ApiErrorType.JSON_PARSE_ERROR;
                    errorInfo.errorMsg = _jsonErroMsg;
                    errorInfo.responseInfo = new SgApiErrorResponseInfo();
                    // The manual error object lets GetActionType and ErrorCode work the same way
                    // as for server-sent errors.
                    errorInfo.responseInfo.code = 61;

                    // _jsonErroMsg is null when the last JsonToObject call returned null without
                    // throwing, which yields type 105; a caught exception message yields type 104.
                    if (_jsonErroMsg == null)
                    {
                        // typeに105を設定
                        errorInfo.responseInfo.type = 105;
                        UchihimeLogger.Instance.Log("API:61_ERROR - null !!");
                    }
                    else
                    {
                        // typeに104を設定
                        errorInfo.responseInfo.type = 104;
                        UchihimeLogger.Instance.Log("API:61_ERROR:{0}", _jsonErroMsg);
                    }
                }
                else
                {
                    success = true;
                }
            }
            else
            {
                URLClient.Error urlClienterror = client.Error;

                // HTTPStatusCodeが取得できなかったので70を加算したエラーコードを適応
                if (urlClienterror != null && (errorInfo.statusCode == 0))
                {
                    errorInfo.statusCode = 70 + urlClienterror.Code;
                    UchihimeLogger.Instance.Log("URLClient Error - code:{0}({1}) {2}", urlClienterror.Code.ToString(), errorInfo.statusCode.ToString(), client.ToString());
                }

                if (urlClienterror == null)
                {
                    //Http status code error
                    if(IsSystemMaintenance(errorInfo.statusCode))
                    {
                        errorInfo.errorType = ApiErrorType.SYSTEM_MAINTENANCE;
                        if (errorInfo.responseJson != null)
                        {
                            errorInfo.responseInfo = JsonToObject<SgApiErrorResponseInfo>(json);
                        }
                    }
                    else if(IsHttpStatusError(errorInfo.statusCode))
                    {
                        errorInfo.errorType = ApiErrorType.HTTP_STATUS_CODE_ERROR;
                        if (errorInfo.responseJson != null)
                        {
                            errorInfo.responseInfo = JsonToObject<SgApiErrorResponseInfo>(json);
                        }
                    }
                    else
                    {
                        errorInfo.errorType = ApiErrorType.HTTP_STATUS_CODE_ERROR;
                        if (errorInfo.responseJson != null)
                        {
                            errorInfo.responseInfo = JsonToObject<SgApiErrorResponseInfo>(errorInfo.responseJson);
                        }
                    }
                }
                else if (urlClienterror.IsKnownCode(URLClient.Error.KnownCode.TIMEOUT))
                {
                    // A caller that asked for timeout retries gets the "maximum" variant;
                    // otherwise the plain timeout type.
                    if (retryFlg)
                    {
                        errorInfo.errorType = ApiErrorType.TIMEOUT_RETRY_MAXIMUM_ERROR;
                        errorInfo.errorMsg = "Timeout Retry Maximum Error";
                    }
                    else
                    {
                        errorInfo.errorType = ApiErrorType.TIMEOUT_ERROR;
                        errorInfo.errorMsg = "Timeout Error";
                    }
                }
                else if (urlClienterror.IsKnownCode(URLClient.Error.KnownCode.OFFLINE) || urlClienterror.IsKnownCode(URLClient.Error.KnownCode.FAIL_TO_CONNECT) || urlClienterror.IsKnownCode(URLClient.Error.KnownCode.FAIL_TO_RESOLVE))
                {
                    //オフライン時
                    errorInfo.errorType = ApiErrorType.NETWORK_NOT_REACHABLE;
                }
                else if (urlClienterror.IsKnownCode(URLClient.Error.KnownCode.QUIT))
                {
                    errorInfo.errorType = ApiErrorType.CONNECTION_LOST_ERROR;
                }
                else
                {
                    errorInfo.errorType = ApiErrorType.OTHER_ERROR;
                }
            }

            if(success)
            {
                if (onSuccess != null)
                {
                    onSuccess(retValue);
                }
            }
            else
            {
                if(onFail != null)
                {
                    onFail(errorInfo);
                }
            }
            // Raised after the success or failure callback has returned, once for each request
            // that reached the server path.
            AfterRequestProcess(url);
        });
    }

    /// <summary>
    /// JsonFxとAndJsonのデシリアライズ結果を比較する
    /// </summary>
    private void _AndJsonPaserCheck<T>(Stopwatch sw, string url, string json, T retValue) where T : class
    {
        // Debug check: deserializes the same JSON again with the JsonFx path, serializes both
        // objects with JsonWriter and compares the strings. A match logs OK; a mismatch logs both
        // formatted for comparison.
        sw.Reset();
        sw.Start();
        T jsonFxValue = JsonToObject<T>(json);
        sw.Stop();
        UnityEngine.Debug.Log("##### SgApiClient Request Success ##### url:" + url + ", Time:" + sw.ElapsedMilliseconds + ", Type:" + typeof(T).Name);

        string jsonFxSerialize = JsonFx.Json.JsonWriter.Serialize(jsonFxValue);
        string andJsonSerialize = JsonFx.Json.JsonWriter.Serialize(retValue);
        if (andJsonSerialize.CompareTo(jsonFxSerialize) == 0)
        {
            UnityEngine.Debug.Log(">>>>>>> AndJsonCheck Type:" + typeof(T).Name + " OK");
        }
        else
        {
            UnityEngine.Debug.LogError(">>>>>>> AndJsonCheck Type:" + typeof(T).Name + " NG");
            UnityEngine.Debug.LogError(">>>>>>> jsonFxSerialize : \n" + JsonFormatter.FormatJson(jsonFxSerialize));
            UnityEngine.Debug.LogError(">>>>>>> andJsonSerialize : \n" + JsonFormatter.FormatJson(andJsonSerialize));
        }
    }

    /// <summary>
    /// 通信関数
    /// </summary>
    public void Request<T>(ResponseProtocolType protocolType = ResponseProtocolType.JsonFx, string url = null, Dictionary<string, object> data = null,
        Action<T> onSuccess = null, Action<SgApiErrorInfo> onFail = null, Dictionary<string, string> header = null,
        float timeoutSec = 0f, int timeoutRetry = 0, int retry = -1) where T : class
    {
        // An unreachable device fails at once with NETWORK_NOT_REACHABLE; no status code is set,
        // no queueing happens and no before or after event is raised.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            //圏外
            SgApiErrorInfo _errorInfo = new SgApiErrorInfo();
            _errorInfo.url = url;
            _errorInfo.errorType = ApiErrorType.NETWORK_NOT_REACHABLE;
            if (onFail != null)
            {
                onFail(_errorInfo);
            }
            return;
        }

        _RequestWithHTTPClient(protocolType, url, data, onSuccess, onFail, header, timeoutSec, timeoutRetry, retry: retry);
    }

    /// <summary>
    /// Holds all arguments of a deferred _SendOne call so Update can start it later in arrival
    /// order.
    /// </summary>
    struct RequestInfo
    {
        public string url;
        public Dictionary<string, object> reqBody;
        public Dictionary<string, string> header;
        public float timeoutSec;
        public int timeoutRetry;
        public int retry;
        public Action<URLClient.HTTPClient> onEnd;
    }

    private void _RequestOne(string url, Dictionary<string, object> reqBody, Dictionary<string, string> header,
        float timeoutSec, int timeoutRetry, int retry, Action<URLClient.HTTPClient> onEnd)
    {
        // With the default limit of 1, a second call made while one is active is queued instead of
        // sent.
        if(!CanRequest())
        {
            //待機キューイング
            RequestInfo info;
            info = new RequestInfo();
            info.url = url;
            info.reqBody = reqBody;
            info.header = header;
            info.timeoutSec = timeoutSec;
            info.timeoutRetry = timeoutRetry;
            info.retry = retry;
            info.onEnd = onEnd;
            _requestQueue.Enqueue(info);
        }
        else
        {
            StartCoroutine(_SendOne(url, reqBody, header, timeoutSec, timeoutRetry, retry, onEnd));
        }
    }

    private IEnumerator _SendOne(string url, Dictionary<string, object> reqBody, Dictionary<string, string> header,
        float timeoutSec, int timeoutRetry, int retry, Action<HTTPClient> onEnd)
    {
        // The try/finally lowers the count when _Send finishes or throws, so a failed send does
        // not hold a slot forever.
        ++_activeRequestCount;
        IEnumerator send = _Send(url, reqBody, header, timeoutSec, timeoutRetry, retry, onEnd);
        try
        {
            while (send.MoveNext())
            {
                yield return send.Current;
            }
        }
        finally
        {
            --_activeRequestCount;
        }
    }

    /// <summary>
    /// HTTPClient通信実行
    /// </summary>
    private IEnumerator _Send(string url, Dictionary<string, object> reqBody, Dictionary<string, string> header,
        float timeoutSec, int timeoutRetry, int retry, Action<URLClient.HTTPClient> onEnd)
    {
        //送信時間
        reqBody["apiTryTime"] = DataManager.GetNowTime().ToString("yyyy-MM-dd HH:mm:ss.fff");

        // An empty or null body skips the network and reports null to onEnd, which the callback
        // turns into OTHER_ERROR with status 999.
        byte[] reqBodyByte = CreateRequestBody(reqBody);
        if (reqBodyByte == null || reqBodyByte.LongLength == 0)
        {
            UnityEngine.Debug.LogError("None RequestBody");
            if (onEnd != null)
            {
                onEnd(null);
            }
            yield break;
        }

        var responseHandler = new URLClient.HTTPResponseMemoryStreamHandler();
        // No caching, so every call reaches the server.
        responseHandler.SetCachePolicy(URLClient.CachePolicy.NoCache);

        var request = new HTTPRequest();
        request.SetURL(url).Post(reqBodyByte, "application/json");

        string userAgent = null;
        // userAgent is null here, so the value passed to the request is null.
        request.SetUserAgent(userAgent);

        if (header != null)
        {
            foreach (string key in header.Keys)
            {
                request.SetHeader(key, header[key]);
            }
        }

        // A timeoutSec of 0 or less uses the inspector default; with the default of 10, passing 0
        // gives a 10 second connection timeout.
        float timeout = (timeoutSec > 0) ? timeoutSec : _defaultTimeOut;

        // The client is disposed when the using block ends, so onEnd must read everything it needs
        // from the response before returning.
        using (var client = new HTTPClient(request, responseHandler))
        {
            client.ConnectionTimeout = timeout;

            yield return StartCoroutine(client.WaitUntilDone());
            if (onEnd != null)
            {
                onEnd(client);
            }
        }
    }

    /// <summary>
    /// リクエストが可能か？
    /// </summary>
    private bool CanRequest()
    {
        // True while fewer requests are active than the limit; for example, with a limit of 1 and
        // one active, it returns false.
        return (_maxActiveRequest > _activeRequestCount);
    }

    /// <summary>
    /// Subscribers receive the request URL before the request is queued or sent.
    /// </summary>
    private void BeforeRequestProcess(string url)
    {
        if (beforeRequestProcess != null)
        {
            beforeRequestProcess(url);
        }
    }

    private void AfterRequestProcess(string url)
    {
        if (afterRequestProcess != null)
        {
            afterRequestProcess(url);
        }
    }

#region transfercapabilities methods
    /// <summary>
    /// response.bodyをstringにする。エラーの場合
    /// </summary>
    /// <returns>The to string error.</returns>
    /// <param name="bytes">Bytes.</param>
    protected virtual string ResponseBodyToStringError(byte[] bytes)
    {
        // Non-dev servers send error bodies that go through DecryptError, then Decompress, then
        // UTF-8 decoding; dev servers send plain UTF-8. Any exception yields null, which the
        // callback treats as having no error body.
        if (bytes == null || bytes.Length == 0) return null;

        string ret = null;
        try
        {
            if (!GameDefine.IsDevServer)
            {
                byte[] decryptErrorBytes = DecryptError(bytes);
                byte[] decompressBytes = Decompress(decryptErrorBytes);
                ret = Encoding.UTF8.GetString(decompressBytes);
            }
            else
            {
                ret = Encoding.UTF8.GetString(bytes);
            }
        }
        catch (Exception e)
        {
        }
        return ret;
    }

    /// <summary>
    /// Byte version of ResponseBodyToString: decrypts and decompresses on non-dev servers, passes
    /// bytes through on dev. Returns null for empty input or on any exception.
    /// </summary>
    protected virtual byte[] ResponseBodyToByte(byte[] bytes)
    {
        if (bytes == null || bytes.Length == 0) return null;

        byte[] ret = null;
        try
        {
            if (!GameDefine.IsDevServer)
            {
                byte[] decryptBytes = Decrypt(bytes);
                ret = Decompress(decryptBytes);
            }
            else
            {
                ret = bytes;
            }
        }
        catch (Exception e)
        {
        }
        return ret;
    }

    /// <summary>
    /// response.bodyをstringにする
    /// </summary>
    /// <returns>The to string.</returns>
    /// <param name="bytes">Bytes.</param>
    protected virtual string ResponseBodyToString(byte[] bytes)
    {
        // Uses Decrypt rather than DecryptError; empty input and any decoding exception both give
        // null, which the callback reports as a parse failure.
        if (bytes == null || bytes.Length == 0) return null;

        string ret = null;
        try
        {
            if (!GameDefine.IsDevServer)
            {
                byte[] decryptBytes = Decrypt(bytes);
                byte[] decompressBytes = Decompress(decryptBytes);
                ret = Encoding.UTF8.GetString(decompressBytes);
            }
            else
            {
                ret = System.Text.Encoding.UTF8.GetString(bytes);
            }
        }
        catch (Exception e)
        {
        }
        return ret;
    }

    /// <summary>
    /// requestBody用のオブジェクトからbyte[]を作成
    /// </summary>
    /// <param name="obj">Object.</param>
    protected virtual byte[] CreateRequestBody(object obj)
    {
        //送信はbyte[]なので変わらず
        if (!GameDefine.IsDevServer)
        {
            // Compression runs before encryption, the reverse of the Decrypt-then-Decompress order
            // used on responses.
            string json = CreateSgApiJson(obj);
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(json);

            // Compress
            bytes = Compress(bytes);

            // Encrypt
            bytes = Encrypt(bytes);

            return bytes;
        }
        else
        {
            // devserverでは暗号化しない
            string json = CreateSgApiJson(obj);
            // Only the dev branch logs the plain request JSON.
            UnityEngine.Debug.Log("SgAPiClient CreateRequestBody => " + json);
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(json);
            return bytes;
        }
    }

    /// <summary>
    /// requestBody用のオブジェクトからjson文字列を作成
    /// </summary>
    /// <param name="data">Data.</param>
    protected virtual string CreateSgApiJson(object data)
    {
        string ret = null;
        if (data != null)
        {
            // Null data gives a null string; ObjectToJson also returns null if the subclass
            // serializer throws.
            ret = ObjectToJson(data);
        }
        return ret;
    }
    #endregion // transfrer capabilities methods

//================
#region virtual method
    /// <summary>
    /// ステータスコードが通信エラーかどうか
    /// </summary>
    protected virtual bool IsHttpStatusError(long statusCode)
    {
        // Any code of 400 or more counts as an error; subclasses may override this.
        return statusCode >= 400;
    }

    /// <summary>
    /// ステータスコードがメンテナンスかどうか
    /// デフォルトは503だが、APIごとにあり得るのでvirtualメソッドにしておく
    /// </summary>
    protected virtual bool IsSystemMaintenance(long statusCode)
    {
        return statusCode == 503;
    }
#endregion //virtual method
// ================== 抽象 ==========================
#region abstract method

    /// <summary>
    /// レスポンスの復号。リクエストデータの暗号化。
    /// </summary>
    protected abstract byte[] Decrypt(byte[] bytes);
    /// <summary>
    /// Used only for bodies of responses whose status counts as an error, while Decrypt handles
    /// normal bodies.
    /// </summary>
    protected abstract byte[] DecryptError(byte[] bytes);
    /// <summary>
    /// Applied last when building a non-dev request body, after Compress.
    /// </summary>
    protected abstract byte[] Encrypt(byte[] bytes);

    /// <summary>
    /// レスポンスの解凍。リクエストデータの圧縮。
    /// </summary>
    protected abstract byte[] Decompress(byte[] data);
    /// <summary>
    /// Applied to the UTF-8 JSON before Encrypt on non-dev servers.
    /// </summary>
    protected abstract byte[] Compress(byte[] data);

    /// <summary>
    /// object型→jsonへの変換。
    /// </summary>
    protected abstract string _ObjectToJson(object obj);

    /// <summary>
    /// json → object型への変換。
    /// </summary>
    protected abstract T _JsonToObject<T>(string json) where T : class;
    #endregion // abstract method

#region private method
    /// <summary>
    /// Dtoオブジェクトを文字列(Json)に変換する
    /// </summary>
    private string ObjectToJson(object obj)
    {
        string ret = null;

        try
        {
            ret = _ObjectToJson(obj);
        }
        catch (Exception e)
        {
        }
        return ret;
    }

    /// <summary>
    /// json → object型への変換。失敗時はエラーメッセージを保持する
    /// </summary>
    /// <returns>The to object.</returns>
    /// <param name="json">Json.</param>
    private T JsonToObject<T>(string json) where T : class
    {
        T ret = null;

        // Cleared on each call so the field reflects only this conversion: a message after an
        // exception, or null after a plain null result.
        _jsonErroMsg = null;

        try
        {
            ret = _JsonToObject<T>(json);
        }
        catch (Exception e)
        {
            _jsonErroMsg = e.Message;
        }

        return ret;
    }
    /// <summary>
    /// Shared with the response callback, which reads it right after a JsonToObject call to choose
    /// the error type and message.
    /// </summary>
    private string _jsonErroMsg;

    // MD5チェックサム文字列を取得
    private string MD5Hex(byte[] data)
    {
        if (data == null || data.LongLength == 0)
        {
            return null;
        }

        // Each call creates a new provider and hashes the whole array in one pass.
        var cslib = new MD5CryptoServiceProvider();
        byte[] bytes = cslib.ComputeHash(data);
        if (bytes == null || bytes.Length == 0)
        {
            return null;
        }

        var sb = new StringBuilder();
        foreach (byte bite in bytes)
        {
            // 2桁の16進数表現
            sb.Append(bite.ToString("x2"));
        }

        return sb.ToString();
    }
    /// <summary>
    /// Hashes the UTF-8 bytes of the text; null or empty text gives null without hashing.
    /// </summary>
    private string MD5Hex(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return null;
        }

        // Use input string to calculate MD5 hash
        byte[] input = Encoding.UTF8.GetBytes(text);
        return MD5Hex(input);
    }
#endregion // private method

}
