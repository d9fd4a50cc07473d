/*
 * Reports the device's model name, OS name and OS version with device.update, but only when one of
 * them differs from the values the NativePlatformManager singleton last recorded. The constructor
 * reads the three values from static NativePlatformManager helpers into a Dto and compares each
 * with the manager's stored copy. If none changed, it calls onSuccess with null and sends nothing.
 * Otherwise it queues the request, and GenerateDataParameter adds the user token and writes the
 * three values back into the manager, so the next instance compares against them.
 */
namespace NativePlatform
{
    /// <summary>
    /// デバイス更新リクエスト
    /// </summary>
    public class DeviceUpdateRequest : NativePlatformRequestBase<DeviceUpdateResponse, DeviceUpdateResponse.Dto>
    {
        private Dto _dto;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="onSuccess">成功時呼び出すデリゲート</param>
        /// <param name="onError">失敗時呼び出すデリゲート</param>
        public DeviceUpdateRequest(System.Action<DeviceUpdateResponse.Dto> onSuccess, System.Action<TalsaRa.ErrorDto> onError)
        {
            // The Dto is built in the constructor rather than in GenerateDataParameter because the
            // comparison below needs the freshly read values before deciding whether to send.
            _dto = new Dto();

            //NativePlatformManager内に保持されている、前回と変化があったかどうか確認する
            //変化がなかった場合、リクエストを送ることなくonSuccessを呼ぶ
            bool isChanged = false;
            // Each value is stored into the Dto first and then compared, and any single mismatch
            // sets isChanged. For example, the same model and OS name but version 13 against a
            // stored 12 still triggers a send. String != compares values ordinally, so null on
            // both sides counts as unchanged.
            _dto.device.model.name = NativePlatformManager.GetModelName();
            if(_dto.device.model.name != TalsaRa.MonoBehaviourSingleton<NativePlatformManager>.Instance.model_name)
            {
                isChanged = true;
            }
            _dto.device.os.name = NativePlatformManager.GetOsName();
            if(_dto.device.os.name != TalsaRa.MonoBehaviourSingleton<NativePlatformManager>.Instance.os_name)
            {
                isChanged = true;
            }
            _dto.device.os.version = NativePlatformManager.GetOsVersion();
            if(_dto.device.os.version != TalsaRa.MonoBehaviourSingleton<NativePlatformManager>.Instance.os_version)
            {
                isChanged = true;
            }

            // On the skip path response is never assigned, the manager is not called and onError
            // is never used. onSuccess receives null rather than a Dto, so callers must accept a
            // null argument.
            if(! isChanged)
            {
                UnityEngine.Debug.Log("device is no change - skip update.");
                if(onSuccess != null)
                {
                    onSuccess(null);
                }
                return;
            }

            response = new DeviceUpdateResponse(onSuccess, onError);

            //リクエストを送信する
            TalsaRa.MonoBehaviourSingleton<NativePlatformManager>.Instance.Request<DeviceUpdateRequest, DeviceUpdateResponse, DeviceUpdateResponse.Dto>(this);
        }

        /// <summary>
        /// method
        /// </summary>
        public override string method 
        {
            get{return "device.update";}
        }

        /// <summary>
        /// リクエストパラメーターを作成
        /// </summary>
        /// <returns>リクエストパラメーター</returns>
        public override RequestDtoBase GenerateDataParameter()
        {
            // The token is read when the parameters are built, not in the constructor.
            _dto.user.token = TalsaRa.MonoBehaviourSingleton<NativePlatformManager>.Instance.user_token;

            // The stored device values are updated here, when the parameters are built, rather
            // than in DeviceUpdateResponse.OnSuccess. They therefore match the sent values before
            // any reply arrives.
            TalsaRa.MonoBehaviourSingleton<NativePlatformManager>.Instance.model_name = _dto.device.model.name;
            TalsaRa.MonoBehaviourSingleton<NativePlatformManager>.Instance.os_name = _dto.device.os.name;
            TalsaRa.MonoBehaviourSingleton<NativePlatformManager>.Instance.os_version = _dto.device.os.version;

            return _dto;
        }

        //DTO

        /// <summary>
        /// リクエストデータのDTO
        /// </summary>
        public class Dto : RequestDtoBase
        {
            public _user user = new _user();
            public _device device = new _device();

            public class _user
            {
                public string token;
            }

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
        }
    }

    /// <summary>
    /// デバイス更新レスポンス
    /// </summary>
    public class DeviceUpdateResponse : NativePlatformResponseBase<DeviceUpdateResponse.Dto>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="onSuccess">成功時呼び出すデリゲート</param>
        /// <param name="onError">失敗時呼び出すデリゲート</param>
        public DeviceUpdateResponse(System.Action<Dto> onSuccess, System.Action<TalsaRa.ErrorDto> onError)
        {
            this.onSuccess = onSuccess;
            this.onError = onError;
        }

        /// <summary>
        /// Nothing is stored on success; the response Dto has no fields.
        /// </summary>
        protected override void OnSuccess()
        {
            if(data != null)
            {
            }
        }

        //DTO

        /// <summary>
        /// レスポンスデータのDTO
        /// </summary>
        public class Dto : ResponseDtoBase
        {
        }
    }
}
