/*
 * Base for requests sent to the device endpoint: each one posts to "/device" without encryption or
 * compression, and its body holds a method name plus an optional data object.
 * GenerateHeaderParameter serializes that same body with JsonFx and signs it with HMAC-SHA256 over
 * the manager's device id, device token and body. The signature therefore only matches the sent
 * body if both come from GenerateBodyParameter. Replies arriving as a JSON string go through
 * ResponsePlugin. It first tries to read an errorCode/message pair, deserializes the response DTO
 * only when no error was found, then fires Success or Error on the response object.
 */
namespace NativePlatform
{
    using System.Collections.Generic;
    using System;
    using System.Text;
    using System.Security.Cryptography;
    using TalsaRa;
    using UnityEngine;

    public abstract class NativePlatformRequestBase<TResponse, TResponseDto> : RequestParameterBase<TResponse, TResponseDto>
        where TResponse : ResponseParameterBase<TResponseDto>
        where TResponseDto : ResponseDtoBase

    {
        /// <summary>
        /// Subclasses supply the operation name, which GenerateBodyParameter writes under the
        /// "method" key.
        /// </summary>
        public abstract string method { get; }

        protected NativePlatformRequestBase()
            : base()
        {
        }

        /// <summary>
        /// Shared by every subclass unless one overrides it again; together with isEncrypt and
        /// isCompress this fixes how the request is sent.
        /// </summary>
        public override string path
        {
            get { return "/device"; }
        }
        public override bool isEncrypt
        {
            get { return false; }
        }
        public override bool isCompress
        {
            get { return false; }
        }

        public virtual bool isSignature
        {
            get { return true; }
        }

        public virtual bool isAuth
        {
            get { return true; }
        }

        /// <summary>
        /// リクエストのタイムアウト時間を取得.
        /// </summary>
        /// <value>秒指定.</value>
        public float requestTimeout { get { return 60.0f; } }

        public virtual string authUserId
        {
            get
            {
                var ret = string.Format("{1}{2}{0}", "ing", "st", "ag");
                return ret;
            }
        }

        public virtual string authUserPass
        {
            get
            {
                var ret = "AUTH_PASSWORD_PLACEHOLDER";
                return ret;
            }
        }

        public int retryStep { get; set; }

        /// <summary>通信エラー時に呼ばれます。</summary>
        public Action<ErrorDto> onError { get; set; }

        /// <summary>
        /// The user agent and the application-id header both carry the manager's application_id,
        /// which is an empty string when no settings object was loaded.
        /// </summary>
        public override Dictionary<string, string> GenerateHeaderParameter()
        {
            var headerParam = new Dictionary<string, string>();
            headerParam.Add("User-Agent", MonoBehaviourSingleton<NativePlatformManager>.Instance.application_id);
            headerParam.Add("x-parrot-application-id", MonoBehaviourSingleton<NativePlatformManager>.Instance.application_id);
            headerParam.Add("x-parrot-device-id", MonoBehaviourSingleton<NativePlatformManager>.Instance.device_id);

            // 署名
            var signature_body = JsonFx.Json.JsonWriter.Serialize(GenerateBodyParameter());
            // The signature covers the JSON form of GenerateBodyParameter(), so any change to the
            // method name or data object changes this header.
            headerParam.Add("x-parrot-signature", CreateSignature(signature_body));

            return headerParam;
        }

        /// <summary>
        /// サーバ側に渡す署名文字列を生成.
        /// </summary>
        /// <returns>The signature.</returns>
        public virtual string CreateSignature(string body)
        {
            // The fields are joined with no separator, and a null string adds nothing in C#. For
            // example, device_id "a", token "b" and body "{}" give the message "ab{}".
            string message = MonoBehaviourSingleton<NativePlatformManager>.Instance.device_id
                + MonoBehaviourSingleton<NativePlatformManager>.Instance.device_token
                + body;

            Byte[] bytes = Encoding.UTF8.GetBytes(message);

            // The same UTF-8 bytes serve as both the HMAC key and the hashed input, so the result
            // depends only on the message string.
            HMACSHA256 hmac = new HMACSHA256(bytes);
            Byte[] output = hmac.ComputeHash(bytes);

            // Clear releases the resources held by the HMAC instance before the bytes are
            // formatted.
            hmac.Clear();
            string output_str = "";
            // Each of the 32 hash bytes becomes two lowercase hex digits, giving a 64-character
            // string; a byte of 10 becomes "0a".
            foreach (byte b in output)
            {
                output_str += b.ToString("x2");
            }

            return output_str;
        }

        /// <summary>
        /// Uses the same hashing and hex formatting as CreateSignature, but the message is
        /// application_id followed by the body, with no device id or token.
        /// </summary>
        protected string CreateInternalSignature(string body)
        {
            string message = MonoBehaviourSingleton<NativePlatformManager>.Instance.application_id + body;

            Byte[] bytes = Encoding.UTF8.GetBytes(message);

            HMACSHA256 hmac = new HMACSHA256(bytes);
            Byte[] output = hmac.ComputeHash(bytes);

            hmac.Clear();
            string output_str = "";
            foreach (byte b in output)
            {
                output_str += b.ToString("x2");
            }

            return output_str;
        }

        /// <summary>
        /// Sealed, so every request body has the shape {"method": ..., "data": ...}, with "data"
        /// left out when GenerateDataParameter returns null.
        /// </summary>
        public sealed override Dictionary<string, object> GenerateBodyParameter()
        {
            Dictionary<string, object> bodyParam = new Dictionary<string, object>();
            bodyParam.Add("method", method);
            var dataParam = GenerateDataParameter();
            if (dataParam != null)
            {
                bodyParam.Add("data", dataParam);
            }
            return bodyParam;
        }

        /// <summary>
        /// Returns null by default, so a request that doesn't override this sends only the method
        /// field.
        /// </summary>
        public virtual RequestDtoBase GenerateDataParameter()
        {
            return null;
        }

        // --------------------------------------

        public class PluginError
        {
            /// <summary>
            /// Shape the plugin reply is parsed into; CreateError treats errorCode 0 or 200 as
            /// success.
            /// </summary>
            public int errorCode;

            public string message;
        }



        /// <summary>
        /// Parse failures are swallowed. If reading the error throws, error stays null; if reading
        /// the DTO throws, data stays null and Success is still called. A null or empty reply skips
        /// the DTO step and also ends in Success.
        /// </summary>
        protected void ResponsePlugin(string response)
        {
            // ▼▼▼レスポンス解析
            PluginError error = null;
            // 前の結果をリセット
            this.response.error = null;
            this.response.data = null;
            // The raw text is kept so that response subclasses can parse it themselves, as
            // ProductsResponse does in OnSuccess.
            this.response.json = response;
            try
            {
                error = JsonFx.Json.JsonReader.Deserialize<PluginError>(response);
                // A reply with no errorCode field deserializes to 0, which CreateError maps to
                // null, so ordinary data replies count as success.
                this.response.error = CreateError(error);
            }
            catch (Exception) { }

            // データ取り出してOnSuccess
            if (this.response.error == null && !string.IsNullOrEmpty(response))
            {
                try
                {
                    Debug.Log(response);
                    // Reached only when no error was found and the reply isn't empty.
                    this.response.data = JsonFx.Json.JsonReader.Deserialize<TResponseDto>(response);
                }
                catch (Exception) { }
            }

            // Only the error decides the branch; data may still be null on the success path.
            if (this.response.error == null)
            {
                // --------------------------------------
                // 正常
                this.response.Success();
            }
            else
            {
                // --------------------------------------
                // API エラー
                this.response.Error();
            }
        }

        /// <summary>
        /// サーバーからデータエラーが来たとき.
        /// </summary>
        /// <returns>The error.</returns>
        protected ErrorDto CreateError(PluginError pluginError)
        {
            // A missing error object means the call succeeded.
            if (pluginError == null)
            {
                // [error] が無いのは正常
                return null;
            }

            // サーバーによっては正常でも返ってくるケースがある...
            if (pluginError.errorCode == 0)
            {
                return null;
            }

            // 200 is also treated as success, the same as 0.
            if (pluginError.errorCode == 200)
            {
                return null;
            }

            // Any other code, including negatives, becomes an ErrorDto whose code is the decimal
            // string, for example 404 becomes "404".
            return new ErrorDto()
            {
                code = pluginError.errorCode.ToString(),
                message = pluginError.message
            };
        }

    }
}
