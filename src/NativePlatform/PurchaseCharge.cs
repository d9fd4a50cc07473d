/*
 * Sends purchase.googlePlay.charge with a body built entirely from state held by the
 * NativePlatformManager singleton: the user token, tid, purchaseData, signature and client_ip.
 * GenerateDataParameter also fills a log block with amounts looked up for the productId that
 * PurchaseRegisterRequest recorded in the manager. The yen price comes from
 * ProductsResponse.productList, and the purchased and bonus points come from the cached
 * ProductsListResponse.productList. A lookup that finds no list or no entry leaves its amount at
 * 0, and the reply Dto is empty.
 */
namespace NativePlatform
{
    /// <summary>
    /// 購入チャージリクエスト
    /// </summary>
    public class PurchaseChargeRequest : NativePlatformRequestBase<PurchaseChargeResponse, PurchaseChargeResponse.Dto>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="onSuccess">成功時呼び出すデリゲート</param>
        /// <param name="onError">失敗時呼び出すデリゲート</param>
        public PurchaseChargeRequest(System.Action<PurchaseChargeResponse.Dto> onSuccess, System.Action<TalsaRa.ErrorDto> onError)
        {
            // No Dto is kept because every field is read from shared state when the parameters are
            // built.
            response = new PurchaseChargeResponse(onSuccess, onError);

            //リクエストを送信する
            TalsaRa.MonoBehaviourSingleton<NativePlatformManager>.Instance.Request<PurchaseChargeRequest, PurchaseChargeResponse, PurchaseChargeResponse.Dto>(this);
        }

        /// <summary>
        /// method
        /// </summary>
        public override string method 
        {
            get{return "purchase.googlePlay.charge";}
        }

        /// <summary>
        /// リクエストパラメーターを作成
        /// </summary>
        /// <returns>リクエストパラメーター</returns>
        public override RequestDtoBase GenerateDataParameter()
        {
            //購入した商品の情報を作っておく
            string productId = TalsaRa.MonoBehaviourSingleton<NativePlatformManager>.Instance.productId;
            // priceJPY stays 0 when ProductsResponse has no list or no product with this id.
            int priceJPY = 0;
            if(ProductsResponse.productList != null)
            {
                // Find returns the first entry whose productId equals the stored one, or null when
                // none matches.
                ProductsResponse.Product target = ProductsResponse.productList.Find(
                    delegate(ProductsResponse.Product s)
                    {
                        return s.productId == productId;
                    }
                );
                if(target != null)
                {
                    priceJPY = target.price;
                }
            }
            
            //キャンペーン等で値段が変わっている可能性があるかもしれないので、最新の情報も作っておく
            int paidAmount = 0;
            // Both point amounts default to 0 when the products cache was never filled or lacks
            // this productId.
            int earnedAmount = 0;
            if(ProductsListResponse.productList != null)
            {
                ProductsListResponse.Product target;
                // For example, an entry with paidAmount 100 and earnedAmount 20 gives
                // buy_point_amt 100, bonus_point_amt 20 and total_point_amt 120.
                if(ProductsListResponse.productList.TryGetValue(productId, out target))
                {
                    paidAmount = target.paidAmount;
                    earnedAmount = target.earnedAmount;
                }
            }

            // tid, purchaseData and signature are sent as the manager holds them at build time,
            // with no check that they were set. total_point_amt is computed here as the sum of the
            // two looked-up amounts, not read from any list.
            Dto dto = new Dto()
            {
                user =
                {
                    token = TalsaRa.MonoBehaviourSingleton<NativePlatformManager>.Instance.user_token
                },
                purchase =
                {
                    tid = TalsaRa.MonoBehaviourSingleton<NativePlatformManager>.Instance.tid,
                    purchaseData = TalsaRa.MonoBehaviourSingleton<NativePlatformManager>.Instance.purchaseData,
                    signature = TalsaRa.MonoBehaviourSingleton<NativePlatformManager>.Instance.signature
                },
                log =
                {
                    common =
                    {
                        client_ip = TalsaRa.MonoBehaviourSingleton<NativePlatformManager>.Instance.client_ip,
                        purchase_amt = priceJPY,
                        buy_point_amt = paidAmount,
                        bonus_point_amt = earnedAmount,
                        total_point_amt = paidAmount+earnedAmount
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
            public _user user = new _user();
            public _purchase purchase = new _purchase();
            public _log log = new _log();

            public class _user
            {
                public string token;
            }

            public class _purchase
            {
                public string tid;
                public string purchaseData;
                public string signature;
            }

            public class _log
            {
                public _common common = new _common();

                public class _common
                {
                    public string client_ip;

                    /// <summary>
                    /// 購入金額
                    /// </summary>
                    public int purchase_amt;

                    /// <summary>
                    /// 購入ポイント
                    /// </summary>
                    public int buy_point_amt;

                    /// <summary>
                    /// ボーナスポイント
                    /// </summary>
                    public int bonus_point_amt;

                    /// <summary>
                    /// 合計ポイント
                    /// </summary>
                    public int total_point_amt;
                }
            }
        }
    }

    /// <summary>
    /// 購入チャージレスポンス
    /// </summary>
    public class PurchaseChargeResponse : NativePlatformResponseBase<PurchaseChargeResponse.Dto>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="onSuccess">成功時呼び出すデリゲート</param>
        /// <param name="onError">失敗時呼び出すデリゲート</param>
        public PurchaseChargeResponse(System.Action<Dto> onSuccess, System.Action<TalsaRa.ErrorDto> onError)
        {
            this.onSuccess = onSuccess;
            this.onError = onError;
        }

        /// <summary>
        /// Nothing is cached on success; the point balances are not updated here.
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
