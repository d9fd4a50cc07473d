/*
 * Registers the current device with a native platform service and keeps the returned identity on
 * the NativePlatformManager singleton. Creating a DeviceRegisterRequest builds its response
 * handler and at once passes itself to the manager to be sent. The request supplies the
 * "/register" path, the "device.register" method, no signature, headers carrying the application
 * id, and a body of model name, OS name and version and client IP. The device fields it reads are
 * also copied onto the manager. On success, DeviceRegisterResponse stores the returned device id
 * and token on the same manager.
 */
using System.Collections.Generic;

namespace NativePlatform
{
    /// <summary>
    /// デバイス登録リクエスト
    /// </summary>
    public class DeviceRegisterRequest : NativePlatformRequestBase<DeviceRegisterResponse, DeviceRegisterResponse.Dto>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="onSuccess">成功時呼び出すデリゲート</param>
        /// <param name="onError">失敗時呼び出すデリゲート</param>
        public DeviceRegisterRequest(System.Action<DeviceRegisterResponse.Dto> onSuccess, System.Action<TalsaRa.ErrorDto> onError)
        {
            // The response is set first so the request handed to the manager below already holds
            // its handler.
            response = new DeviceRegisterResponse(onSuccess, onError);

            //リクエストを送信する
            TalsaRa.MonoBehaviourSingleton<NativePlatformManager>.Instance.Request<DeviceRegisterRequest, DeviceRegisterResponse, DeviceRegisterResponse.Dto>(this);
        }

        /// <summary>
        /// path
        /// </summary>
        public override string path 
        {
            get{return "/register";}
        }

        /// <summary>
        /// method
        /// </summary>
        public override string method 
        {
            get{return "device.register";}
        }

        /// <summary>
        /// isSignature
        /// </summary>
        public override bool isSignature
        {
            get{return false;}
        }

        /// <summary>
        /// ヘッダーパラメーターを作成
        /// </summary>
        /// <returns>ヘッダーパラメーター</returns>
        public override Dictionary<string,string> GenerateHeaderParameter()
        {
            Dictionary<string,string> header = new Dictionary<string,string>();
            // A new dictionary is built on each call, and both headers carry the same
            // application_id value from the manager.
            header.Add("User-Agent", TalsaRa.MonoBehaviourSingleton<NativePlatformManager>.Instance.application_id);
            header.Add("x-parrot-application-id", TalsaRa.MonoBehaviourSingleton<NativePlatformManager>.Instance.application_id);
            return header;
        }

        /// <summary>
        /// リクエストパラメーターを作成
        /// </summary>
        /// <returns>リクエストパラメーター</returns>
        public override RequestDtoBase GenerateDataParameter()
        {
            Dto dto = new Dto();
            // Each value read from the static getters goes into the body and is also written back
            // onto the manager instance, so calling this method updates the manager's model_name,
            // os_name and os_version as a side effect.
            dto.device.model.name = NativePlatformManager.GetModelName();
            TalsaRa.MonoBehaviourSingleton<NativePlatformManager>.Instance.model_name = dto.device.model.name;
            dto.device.os.name = NativePlatformManager.GetOsName();
            TalsaRa.MonoBehaviourSingleton<NativePlatformManager>.Instance.os_name = dto.device.os.name;
            dto.device.os.version = NativePlatformManager.GetOsVersion();
            TalsaRa.MonoBehaviourSingleton<NativePlatformManager>.Instance.os_version = dto.device.os.version;

            // The client IP is not detected here: whatever the manager holds at call time,
            // including null, is sent.
            dto.log.common.client_ip = TalsaRa.MonoBehaviourSingleton<NativePlatformManager>.Instance.client_ip;
            return dto;
        }

        //DTO

        /// <summary>
        /// リクエストデータのDTO
        /// </summary>
        public class Dto : RequestDtoBase
        {
            /// <summary>
            /// Nested objects are created up front so the chained assignments in
            /// GenerateDataParameter do not hit null; the body's shape is device.model.name,
            /// device.os.name, device.os.version and log.common.client_ip.
            /// </summary>
            public _device device = new _device();
            public _log log = new _log();

            public class _device
            {
                public _model model = new _model();
                public class _model
                {
                    public string name;
                }

                public _os os = new _os();
                public class _os
                {
                    public string name;
                    public string version;
                }
            }

            public class _log
            {
                public _common common = new _common();

                public class _common
                {
                    public string client_ip;
                }
            }
        }
    }

    /// <summary>
    /// デバイス登録レスポンス
    /// </summary>
    public class DeviceRegisterResponse : NativePlatformResponseBase<DeviceRegisterResponse.Dto>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="onSuccess">成功時呼び出すデリゲート</param>
        /// <param name="onError">失敗時呼び出すデリゲート</param>
        public DeviceRegisterResponse(System.Action<Dto> onSuccess, System.Action<TalsaRa.ErrorDto> onError)
        {
            this.onSuccess = onSuccess;
            this.onError = onError;
        }

        protected override void OnSuccess()
        {
            // With no data, device_id and device_token on the manager keep their previous values.
            if(data != null)
            {
                TalsaRa.MonoBehaviourSingleton<NativePlatformManager>.Instance.device_id = data.device.id;
                TalsaRa.MonoBehaviourSingleton<NativePlatformManager>.Instance.device_token = data.device.token;
            }
        }

        //DTO

        /// <summary>
        /// レスポンスデータのDTO
        /// </summary>
        public class Dto : ResponseDtoBase
        {
            /// <summary>
            /// Created by default so a fresh Dto has a non-null device; a successful reply is read
            /// as device.id and device.token.
            /// </summary>
            public _device device = new _device();

            public class _device
            {
                public string id;
                public string token;
            }
        }
    }
}
