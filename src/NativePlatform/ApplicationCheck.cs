/*
 * Builds and sends the application.check call. The constructor wraps the caller's success and
 * error delegates in an ApplicationCheckResponse and immediately hands the request to the
 * NativePlatformManager singleton. GenerateDataParameter supplies the body, which holds only the
 * user token currently stored in the manager. That token is whatever the manager last stored, for
 * example from an application.create, application.reset or migration setting reply. The response
 * DTO has no fields of its own.
 */
namespace NativePlatform
{
    /// <summary>
    /// アプリケーションチェックリクエスト
    /// </summary>
    public class ApplicationCheckRequest : NativePlatformRequestBase<ApplicationCheckResponse, ApplicationCheckResponse.Dto>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="onSuccess">成功時呼び出すデリゲート</param>
        /// <param name="onError">失敗時呼び出すデリゲート</param>
        public ApplicationCheckRequest(System.Action<ApplicationCheckResponse.Dto> onSuccess, System.Action<TalsaRa.ErrorDto> onError)
        {
            // The response is assigned before the request is handed over, so the callbacks are
            // already attached when the manager receives this object.
            response = new ApplicationCheckResponse(onSuccess, onError);

            //リクエストを送信する
            TalsaRa.MonoBehaviourSingleton<NativePlatformManager>.Instance.Request<ApplicationCheckRequest, ApplicationCheckResponse, ApplicationCheckResponse.Dto>(this);
        }

        /// <summary>
        /// method
        /// </summary>
        public override string method 
        {
            get{return "application.check";}
        }

        /// <summary>
        /// リクエストパラメーターを作成
        /// </summary>
        /// <returns>リクエストパラメーター</returns>
        public override RequestDtoBase GenerateDataParameter()
        {
            // Each call builds a fresh Dto and reads user_token at that moment; no check is made
            // for a missing token.
            Dto dto = new Dto()
            {
                user =
                {
                    token = TalsaRa.MonoBehaviourSingleton<NativePlatformManager>.Instance.user_token
                }
            };
            return dto;
        }

        //DTO

        /// <summary>
        /// リクエストデータのDTO
        /// </summary>
        public class Dto : RequestDtoBase
        {
            /// <summary>
            /// Created inline so the nested object initializer above can set user.token on an
            /// existing _user; without it that initializer would hit a null reference.
            /// </summary>
            public _user user = new _user();

            public class _user
            {
                public string token;
            }
        }
    }

    /// <summary>
    /// アプリケーションチェックレスポンス
    /// </summary>
    public class ApplicationCheckResponse : NativePlatformResponseBase<ApplicationCheckResponse.Dto>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="onSuccess">成功時呼び出すデリゲート</param>
        /// <param name="onError">失敗時呼び出すデリゲート</param>
        public ApplicationCheckResponse(System.Action<Dto> onSuccess, System.Action<TalsaRa.ErrorDto> onError)
        {
            // Only the delegates are stored, in inherited fields; this response keeps no state of
            // its own.
            this.onSuccess = onSuccess;
            this.onError = onError;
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
