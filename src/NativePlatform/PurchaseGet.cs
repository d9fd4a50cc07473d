/*
 * Looks up one purchase with purchase.googlePlay.get, sending the current user token and the tid
 * held by the NativePlatformManager singleton. Because tid is read from the manager, the request
 * refers to whichever transaction id was stored there last. The reply Dto carries the product id,
 * a status string and three long time values. OnSuccess stores none of these values in shared
 * state.
 */
namespace NativePlatform
{
    /// <summary>
    /// 購入情報取得リクエスト
    /// </summary>
    public class PurchaseGetRequest : NativePlatformRequestBase<PurchaseGetResponse, PurchaseGetResponse.Dto>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="onSuccess">成功時呼び出すデリゲート</param>
        /// <param name="onError">失敗時呼び出すデリゲート</param>
        public PurchaseGetRequest(System.Action<PurchaseGetResponse.Dto> onSuccess, System.Action<TalsaRa.ErrorDto> onError)
        {
            response = new PurchaseGetResponse(onSuccess, onError);

            //リクエストを送信する
            TalsaRa.MonoBehaviourSingleton<NativePlatformManager>.Instance.Request<PurchaseGetRequest, PurchaseGetResponse, PurchaseGetResponse.Dto>(this);
        }

        /// <summary>
        /// method
        /// </summary>
        public override string method 
        {
            get{return "purchase.googlePlay.get";}
        }

        /// <summary>
        /// リクエストパラメーターを作成
        /// </summary>
        /// <returns>リクエストパラメーター</returns>
        public override RequestDtoBase GenerateDataParameter()
        {
            // Both values are read at build time, with no check for a missing tid or token.
            Dto dto = new Dto()
            {
                user =
                {
                    token = TalsaRa.MonoBehaviourSingleton<NativePlatformManager>.Instance.user_token
                },
                purchase =
                {
                    tid = TalsaRa.MonoBehaviourSingleton<NativePlatformManager>.Instance.tid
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
            public _purchase purchase = new _purchase();

            public class _user
            {
                public string token;
            }

            public class _purchase
            {
                public string tid;
            }
        }
    }

    /// <summary>
    /// 購入情報取得レスポンス
    /// </summary>
    public class PurchaseGetResponse : NativePlatformResponseBase<PurchaseGetResponse.Dto>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="onSuccess">成功時呼び出すデリゲート</param>
        /// <param name="onError">失敗時呼び出すデリゲート</param>
        public PurchaseGetResponse(System.Action<Dto> onSuccess, System.Action<TalsaRa.ErrorDto> onError)
        {
            this.onSuccess = onSuccess;
            this.onError = onError;
        }

        /// <summary>
        /// No manager state is touched on success.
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
            /// <summary>
            /// Filled by name from the reply; status is kept as the raw string, so callers compare
            /// its text themselves.
            /// </summary>
            public string productId;
            public string status;
            /// <summary>
            /// initiatedTime, chargedTime and refundedTime are 64-bit values passed through
            /// unchanged; nothing here converts or checks them.
            /// </summary>
            public long initiatedTime;
            public long chargedTime;
            public long refundedTime;
        }
    }
}
