/*
 * Sends application.reset with the current user token and replaces the manager's user_token with
 * the one returned. The constructor wires the caller's delegates into an ApplicationResetResponse
 * and hands the request to the NativePlatformManager singleton. GenerateDataParameter then builds
 * a fresh body from the token held at that moment. Because OnSuccess overwrites the shared token,
 * any request whose parameters are built after a successful reset sends the new token.
 */
namespace NativePlatform
{
    /// <summary>
    /// アプリケーションリセットリクエスト
    /// </summary>
    public class ApplicationResetRequest : NativePlatformRequestBase<ApplicationResetResponse, ApplicationResetResponse.Dto>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="onSuccess">成功時呼び出すデリゲート</param>
        /// <param name="onError">失敗時呼び出すデリゲート</param>
        public ApplicationResetRequest(System.Action<ApplicationResetResponse.Dto> onSuccess, System.Action<TalsaRa.ErrorDto> onError)
        {
            // The response must exist before the manager receives this request, because it carries
            // the delegates to call.
            response = new ApplicationResetResponse(onSuccess, onError);

            //リクエストを送信する
            TalsaRa.MonoBehaviourSingleton<NativePlatformManager>.Instance.Request<ApplicationResetRequest, ApplicationResetResponse, ApplicationResetResponse.Dto>(this);
        }

        /// <summary>
        /// method
        /// </summary>
        public override string method 
        {
            get{return "application.reset";}
        }

        /// <summary>
        /// リクエストパラメーターを作成
        /// </summary>
        /// <returns>リクエストパラメーター</returns>
        public override RequestDtoBase GenerateDataParameter()
        {
            // A new Dto is built on each call. Only user.token is filled, taken from the manager,
            // with no check for a missing token.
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
            public _user user = new _user();

            public class _user
            {
                public string token;
            }
        }
    }

    /// <summary>
    /// アプリケーションリセットレスポンス
    /// </summary>
    public class ApplicationResetResponse : NativePlatformResponseBase<ApplicationResetResponse.Dto>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="onSuccess">成功時呼び出すデリゲート</param>
        /// <param name="onError">失敗時呼び出すデリゲート</param>
        public ApplicationResetResponse(System.Action<Dto> onSuccess, System.Action<TalsaRa.ErrorDto> onError)
        {
            this.onSuccess = onSuccess;
            this.onError = onError;
        }

        /// <summary>
        /// Replaces the shared token only when data is non-null; a reply without data leaves the
        /// previous token in the manager.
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
