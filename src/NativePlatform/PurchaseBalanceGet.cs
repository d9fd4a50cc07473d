/*
 * Queries the point balance with purchase.balance.get, sending only the user token held by the
 * NativePlatformManager singleton. The reply Dto holds a paid balance and an earned balance as
 * ints. OnSuccess stores neither value, so they are not kept anywhere in shared state. The
 * constructor attaches the delegates and queues the request immediately.
 */
namespace NativePlatform
{
    /// <summary>
    /// 購入ポイント残高取得リクエスト
    /// </summary>
    public class PurchaseBalanceGetRequest : NativePlatformRequestBase<PurchaseBalanceGetResponse, PurchaseBalanceGetResponse.Dto>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="onSuccess">成功時呼び出すデリゲート</param>
        /// <param name="onError">失敗時呼び出すデリゲート</param>
        public PurchaseBalanceGetRequest(System.Action<PurchaseBalanceGetResponse.Dto> onSuccess, System.Action<TalsaRa.ErrorDto> onError)
        {
            // The response is set first so the delegates are attached before the manager receives
            // the request.
            response = new PurchaseBalanceGetResponse(onSuccess, onError);

            //リクエストを送信する
            TalsaRa.MonoBehaviourSingleton<NativePlatformManager>.Instance.Request<PurchaseBalanceGetRequest, PurchaseBalanceGetResponse, PurchaseBalanceGetResponse.Dto>(this);
        }

        /// <summary>
        /// method
        /// </summary>
        public override string method 
        {
            get{return "purchase.balance.get";}
        }

        /// <summary>
        /// リクエストパラメーターを作成
        /// </summary>
        /// <returns>リクエストパラメーター</returns>
        public override RequestDtoBase GenerateDataParameter()
        {
            // A fresh Dto is built each time, carrying only the current user token.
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
    /// 購入ポイント残高取得レスポンス
    /// </summary>
    public class PurchaseBalanceGetResponse : NativePlatformResponseBase<PurchaseBalanceGetResponse.Dto>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="onSuccess">成功時呼び出すデリゲート</param>
        /// <param name="onError">失敗時呼び出すデリゲート</param>
        public PurchaseBalanceGetResponse(System.Action<Dto> onSuccess, System.Action<TalsaRa.ErrorDto> onError)
        {
            this.onSuccess = onSuccess;
            this.onError = onError;
        }

        /// <summary>
        /// Nothing is cached here; unlike ApplicationCreateResponse, a balance reply leaves manager
        /// state unchanged, so a fresh balance needs a new request.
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
            public int paidBalance;

            public int earnedBalance;
        }
    }
}
