/*
 * Sends migration.setting with the migration token held by the NativePlatformManager singleton
 * together with the client_ip. On success it replaces the manager's user_token with the returned
 * one. No user token is sent. Within these files manager.migration is written only by
 * MigrationCreateResponse.OnSuccess, so this request uses the token from an earlier
 * migration.create. The constructor attaches the caller's delegates and queues the request
 * immediately.
 */
namespace NativePlatform
{
    /// <summary>
    /// 引き継ぎリクエスト
    /// </summary>
    public class MigrationSettingRequest : NativePlatformRequestBase<MigrationSettingResponse, MigrationSettingResponse.Dto>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="onSuccess">成功時呼び出すデリゲート</param>
        /// <param name="onError">失敗時呼び出すデリゲート</param>
        public MigrationSettingRequest(System.Action<MigrationSettingResponse.Dto> onSuccess, System.Action<TalsaRa.ErrorDto> onError)
        {
            // No Dto is stored; everything sent comes from manager state when the parameters are
            // built.
            response = new MigrationSettingResponse(onSuccess, onError);

            //リクエストを送信する
            TalsaRa.MonoBehaviourSingleton<NativePlatformManager>.Instance.Request<MigrationSettingRequest, MigrationSettingResponse, MigrationSettingResponse.Dto>(this);
        }

        /// <summary>
        /// method
        /// </summary>
        public override string method 
        {
            get{return "migration.setting";}
        }

        /// <summary>
        /// リクエストパラメーターを作成
        /// </summary>
        /// <returns>リクエストパラメーター</returns>
        public override RequestDtoBase GenerateDataParameter()
        {
            // Both values are read from the manager at build time. The nested initializers fill
            // the migration and log.common objects that the Dto creates inline, which is why those
            // fields are initialised there.
            Dto dto = new Dto()
            {
                migration =
                {
                    token = TalsaRa.MonoBehaviourSingleton<NativePlatformManager>.Instance.migration
                },
                log =
                {
                    common =
                    {
                        client_ip = TalsaRa.MonoBehaviourSingleton<NativePlatformManager>.Instance.client_ip
                    }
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
            public _migration migration = new _migration();
            public _log log = new _log();

            public class _migration
            {
                public string token;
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
    /// 引き継ぎレスポンス
    /// </summary>
    public class MigrationSettingResponse : NativePlatformResponseBase<MigrationSettingResponse.Dto>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="onSuccess">成功時呼び出すデリゲート</param>
        /// <param name="onError">失敗時呼び出すデリゲート</param>
        public MigrationSettingResponse(System.Action<Dto> onSuccess, System.Action<TalsaRa.ErrorDto> onError)
        {
            this.onSuccess = onSuccess;
            this.onError = onError;
        }

        protected override void OnSuccess()
        {
            if(data != null)
            {
                // The returned token overwrites the shared user_token, so requests whose
                // parameters are built afterwards, such as the purchase calls, send this token.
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
