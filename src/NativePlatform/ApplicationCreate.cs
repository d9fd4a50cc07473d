/*
 * Sends application.create with a caller-built Dto and, on success, stores the returned user token
 * in the NativePlatformManager singleton. The constructor keeps the caller's Dto and queues the
 * request with the manager. GenerateDataParameter later stamps the manager's client_ip onto that
 * same object before returning it. OnSuccess is where the shared user_token comes from, and later
 * token-bearing requests such as application.check and the purchase calls read it.
 */
namespace NativePlatform
{
    /// <summary>
    /// アプリケーション作成リクエスト
    /// </summary>
    public class ApplicationCreateRequest : NativePlatformRequestBase<ApplicationCreateResponse, ApplicationCreateResponse.Dto>
    {
        /// <summary>
        /// Holds the caller's object itself; GenerateDataParameter writes into it, so the caller
        /// sees client_ip filled in afterwards.
        /// </summary>
        private Dto _dto;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dto">リクエストデータ</param>
        /// <param name="onSuccess">成功時呼び出すデリゲート</param>
        /// <param name="onError">失敗時呼び出すデリゲート</param>
        public ApplicationCreateRequest(Dto dto, System.Action<ApplicationCreateResponse.Dto> onSuccess, System.Action<TalsaRa.ErrorDto> onError)
        {
            _dto = dto;
            response = new ApplicationCreateResponse(onSuccess, onError);

            //リクエストを送信する
            TalsaRa.MonoBehaviourSingleton<NativePlatformManager>.Instance.Request<ApplicationCreateRequest, ApplicationCreateResponse, ApplicationCreateResponse.Dto>(this);
        }

        /// <summary>
        /// method
        /// </summary>
        public override string method 
        {
            get{return "application.create";}
        }

        /// <summary>
        /// リクエストパラメーターを作成
        /// </summary>
        /// <returns>リクエストパラメーター</returns>
        public override RequestDtoBase GenerateDataParameter()
        {
            // No new Dto is made. The caller's frm_id is kept and only client_ip is overwritten,
            // so any client_ip the caller set is replaced by the manager's value.
            Dto dto = _dto;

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
            /// Created up front so dto.log.common.client_ip can be written in GenerateDataParameter
            /// without null checks.
            /// </summary>
            public _log log = new _log();

            public class _log
            {
                public _common common = new _common();

                public class _common
                {
                    public string client_ip;
                    public string frm_id;
                }
            }
        }
    }

    /// <summary>
    /// アプリケーション作成レスポンス
    /// </summary>
    public class ApplicationCreateResponse : NativePlatformResponseBase<ApplicationCreateResponse.Dto>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="onSuccess">成功時呼び出すデリゲート</param>
        /// <param name="onError">失敗時呼び出すデリゲート</param>
        public ApplicationCreateResponse(System.Action<Dto> onSuccess, System.Action<TalsaRa.ErrorDto> onError)
        {
            this.onSuccess = onSuccess;
            this.onError = onError;
        }

        /// <summary>
        /// Copies data.user.token into the manager when data is present; when data is null the
        /// previously stored token is left untouched.
        /// </summary>
        protected override void OnSuccess()
        {
            if(data != null)
            {
                TalsaRa.MonoBehaviourSingleton<NativePlatformManager>.Instance.user_token = data.user.token;
            }
        }

        //DTO

        /// <summary>
        /// レスポンスデータのDTO
        /// </summary>
        public class Dto : ResponseDtoBase
        {
            public _user user = new _user();

            public class _user
            {
                public string token;
            }
        }
    }
}
