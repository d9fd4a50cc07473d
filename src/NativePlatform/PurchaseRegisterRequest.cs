/*
 * Sends purchase.googlePlay.register with a caller-built Dto holding the product id and a
 * description, adding the manager's current user token. While building the parameters it also
 * records dto.purchase.productId in the NativePlatformManager singleton. PurchaseChargeRequest
 * later reads the product id from there for its amount lookups. The caller's Dto object itself is
 * modified and sent.
 */
namespace NativePlatform
{
    /// <summary>
    /// 購入試行リクエスト
    /// </summary>
    public class PurchaseRegisterRequest : NativePlatformRequestBase<PurchaseRegisterResponse, PurchaseRegisterResponse.Dto>
    {
        private Dto _dto;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dto">リクエストデータ</param>
        /// <param name="onSuccess">成功時呼び出すデリゲート</param>
        /// <param name="onError">失敗時呼び出すデリゲート</param>
        public PurchaseRegisterRequest(Dto dto, System.Action<PurchaseRegisterResponse.Dto> onSuccess, System.Action<TalsaRa.ErrorDto> onError)
        {
            _dto = dto;
            response = new PurchaseRegisterResponse(onSuccess, onError);

            //リクエストを送信する
            TalsaRa.MonoBehaviourSingleton<NativePlatformManager>.Instance.Request<PurchaseRegisterRequest, PurchaseRegisterResponse, PurchaseRegisterResponse.Dto>(this);
        }

        /// <summary>
        /// method
        /// </summary>
        public override string method 
        {
            get{return "purchase.googlePlay.register";}
        }

        /// <summary>
        /// リクエストパラメーターを作成
        /// </summary>
        /// <returns>リクエストパラメーター</returns>
        public override RequestDtoBase GenerateDataParameter()
        {
            Dto dto = _dto;

            // Any token the caller set is overwritten. The productId is recorded when the
            // parameters are built, before any reply, so a later charge uses the id from the most
            // recently built registration.
            dto.user.token = TalsaRa.MonoBehaviourSingleton<NativePlatformManager>.Instance.user_token;
            TalsaRa.MonoBehaviourSingleton<NativePlatformManager>.Instance.productId = dto.purchase.productId;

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
                public string productId;
                public string description;
            }
        }
    }
}
