/*
 * Requests a migration token with migration.create, sending only the current user token. The
 * returned token is stored in the NativePlatformManager singleton's migration field.
 * MigrationSettingRequest later sends that stored value as migration.token, so within these files
 * a successful migration.create supplies the token for migration.setting. The constructor attaches
 * the caller's delegates and queues the request at once.
 */
namespace NativePlatform
{
    /// <summary>
    /// 引き継ぎ作成リクエスト
    /// </summary>
    public class MigrationCreateRequest : NativePlatformRequestBase<MigrationCreateResponse, MigrationCreateResponse.Dto>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="onSuccess">成功時呼び出すデリゲート</param>
        /// <param name="onError">失敗時呼び出すデリゲート</param>
        public MigrationCreateRequest(System.Action<MigrationCreateResponse.Dto> onSuccess, System.Action<TalsaRa.ErrorDto> onError)
        {
            // The response is set first and then the request is queued; no Dto is kept because all
            // parameters come from the manager.
            response = new MigrationCreateResponse(onSuccess, onError);

            //リクエストを送信する
            TalsaRa.MonoBehaviourSingleton<NativePlatformManager>.Instance.Request<MigrationCreateRequest, MigrationCreateResponse, MigrationCreateResponse.Dto>(this);
        }

        /// <summary>
        /// method
        /// </summary>
        public override string method 
        {
            get{return "migration.create";}
        }

        /// <summary>
        /// リクエストパラメーターを作成
        /// </summary>
        /// <returns>リクエストパラメーター</returns>
        public override RequestDtoBase GenerateDataParameter()
        {
            // A fresh Dto is built each time, carrying the manager's current user token.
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
    /// 引き継ぎ作成レスポンス
    /// </summary>
    public class MigrationCreateResponse : NativePlatformResponseBase<MigrationCreateResponse.Dto>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="onSuccess">成功時呼び出すデリゲート</param>
        /// <param name="onError">失敗時呼び出すデリゲート</param>
        public MigrationCreateResponse(System.Action<Dto> onSuccess, System.Action<TalsaRa.ErrorDto> onError)
        {
            this.onSuccess = onSuccess;
            this.onError = onError;
        }

        protected override void OnSuccess()
        {
            if(data != null)
            {
                // Only the token string is kept, and it overwrites any earlier migration value;
                // null data leaves the old value in place.
                TalsaRa.MonoBehaviourSingleton<NativePlatformManager>.Instance.migration = data.migration.token;
            }
        }

        //DTO

        /// <summary>
        /// レスポンスデータのDTO
        /// </summary>
        public class Dto : ResponseDtoBase
        {
            public _migration migration = new _migration();

            public class _migration
            {
                public string token;
            }
        }
    }
}
