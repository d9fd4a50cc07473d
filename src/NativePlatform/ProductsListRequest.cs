/*
 * Fetches the product list with play.products.list and caches it in a static dictionary shared by
 * every ProductsListResponse. The request sends only the user token. On success the raw reply
 * json, not the typed Dto, is deserialized with JsonFx into a map of product entries. Each entry
 * gives a yen price, purchased points and bonus points. That map replaces the cache wholesale and
 * is read by PurchaseChargeRequest when it logs a charge; until the first successful call the
 * cache is null.
 */
using System.Collections.Generic;

namespace NativePlatform
{
    /// <summary>
    /// 商品一覧リクエスト
    /// </summary>
    public class ProductsListRequest : NativePlatformRequestBase<ProductsListResponse, ProductsListResponse.Dto>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="onSuccess">成功時呼び出すデリゲート</param>
        /// <param name="onError">失敗時呼び出すデリゲート</param>
        public ProductsListRequest(System.Action<ProductsListResponse.Dto> onSuccess, System.Action<TalsaRa.ErrorDto> onError)
        {
            response = new ProductsListResponse(onSuccess, onError);

            //リクエストを送信する
            TalsaRa.MonoBehaviourSingleton<NativePlatformManager>.Instance.Request<ProductsListRequest, ProductsListResponse, ProductsListResponse.Dto>(this);
        }

        /// <summary>
        /// method
        /// </summary>
        public override string method 
        {
            get{return "play.products.list";}
        }

        /// <summary>
        /// リクエストパラメーターを作成
        /// </summary>
        /// <returns>リクエストパラメーター</returns>
        public override RequestDtoBase GenerateDataParameter()
        {
            // Only the current user token is sent.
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
    /// 商品一覧レスポンス
    /// </summary>
    public class ProductsListResponse : NativePlatformResponseBase<ProductsListResponse.Dto>
    {
        //静的なメンバー
        protected static Dictionary<string, Product> _productList = null;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="onSuccess">成功時呼び出すデリゲート</param>
        /// <param name="onError">失敗時呼び出すデリゲート</param>
        public ProductsListResponse(System.Action<Dto> onSuccess, System.Action<TalsaRa.ErrorDto> onError)
        {
            this.onSuccess = onSuccess;
            this.onError = onError;
        }

        /// <summary>
        /// 商品リスト
        /// </summary>
        public static Dictionary<string, Product> productList 
        { 
            // Returns the static cache itself, so every caller shares the same dictionary
            // instance; it is null before any successful list call.
            get { return _productList; }
        }

        protected override void OnSuccess()
        {
            // Deserializes from json rather than data because the response Dto declares no fields.
            // PurchaseChargeRequest looks entries up with TryGetValue on a product id, so the keys
            // are matched against product ids. Each success replaces the previous map, dropping
            // any entry the new reply omits.
            _productList = JsonFx.Json.JsonReader.Deserialize<Dictionary<string, Product>>(json);
        }

        //DTO

        /// <summary>
        /// レスポンスデータのDTO
        /// </summary>
        public class Dto : ResponseDtoBase
        {
        }

        /// <summary>
        /// A plain field holder that JsonFx fills by field name; PurchaseChargeRequest reads
        /// paidAmount and earnedAmount from it.
        /// </summary>
        public class Product
        {
            /// <summary>
            /// 購入時の価格(円)
            /// </summary>
            public int priceJPY;

            /// <summary>
            /// 購入時にもらえる購入ポイント
            /// </summary>
            public int paidAmount;

            /// <summary>
            /// 購入時にもらえるボーナスポイント
            /// </summary>
            public int earnedAmount;
        }
    }
}
