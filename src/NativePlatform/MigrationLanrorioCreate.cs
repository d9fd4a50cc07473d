/*
 * Sends migration.lanrorio.create with a caller-supplied migration.lanrorio value and the
 * manager's current user token. The constructor keeps the caller's Dto and queues the request with
 * the NativePlatformManager singleton. GenerateDataParameter then writes user.token into that same
 * object. The response carries no fields and OnSuccess stores nothing, so nothing in the manager
 * changes on success.
 */
namespace NativePlatform
{
    /// <summary>
    /// Ameba引き継ぎ作成リクエスト
    /// </summary>
    public class MigrationLanrorioCreateRequest : NativePlatformRequestBase<MigrationLanrorioCreateResponse, MigrationLanrorioCreateResponse.Dto>
    {
        /// <summary>
        /// Refers to the caller's own object, so the token written in GenerateDataParameter is
        /// visible to the caller.
        /// </summary>
        private Dto _dto;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dto">リクエストデータ</param>
        /// <param name="onSuccess">成功時呼び出すデリゲート</param>
        /// <param name="onError">失敗時呼び出すデリゲート</param>
        public MigrationLanrorioCreateRequest(Dto dto, System.Action<MigrationLanrorioCreateResponse.Dto> onSuccess, System.Action<TalsaRa.ErrorDto> onError)
        {
            _dto = dto;
            response = new MigrationLanrorioCreateResponse(onSuccess, onError);

            //リクエストを送信する
            TalsaRa.MonoBehaviourSingleton<NativePlatformManager>.Instance.Request<MigrationLanrorioCreateRequest, MigrationLanrorioCreateResponse, MigrationLanrorioCreateResponse.Dto>(this);
        }

        /// <summary>
        /// method
        /// </summary>
        public override string method 
        {
            get{return "migration.lanrorio.create";}
        }

        /// <summary>
        /// リクエストパラメーターを作成
        /// </summary>
        /// <returns>リクエストパラメーター</returns>
        public override RequestDtoBase GenerateDataParameter()
        {
            // user.token is always overwritten with the manager's value, so any token the caller
            // put in the Dto is not sent. migration.lanrorio is sent as the caller set it.
            Dto dto = _dto;

            dto.user.token = TalsaRa.MonoBehaviourSingleton<NativePlatformManager>.Instance.user_token;

            return dto;
        }

        //DTO

        /// <summary>
        /// リクエストデータのDTO
        /// </summary>
        public class Dto : RequestDtoBase
        {
            public _user user = new _user();
            public _migration migration = new _migration();

            public class _user
            {
                public string token;
            }

            public class _migration
            {
                public string lanrorio;
            }
        }
    }

    /// <summary>
    /// Ameba引き継ぎ作成レスポンス
    /// </summary>
    public class MigrationLanrorioCreateResponse : NativePlatformResponseBase<MigrationLanrorioCreateResponse.Dto>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="onSuccess">成功時呼び出すデリゲート</param>
        /// <param name="onError">失敗時呼び出すデリゲート</param>
        public MigrationLanrorioCreateResponse(System.Action<Dto> onSuccess, System.Action<TalsaRa.ErrorDto> onError)
        {
            this.onSuccess = onSuccess;
            this.onError = onError;
        }

        /// <summary>
        /// The empty branch stores nothing; a reply changes no shared state.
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
