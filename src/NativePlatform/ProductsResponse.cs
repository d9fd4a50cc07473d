/*
 * Handles the product list reply: OnSuccess ignores the DTO, parses the raw json as a JSON array
 * of Product, and copies it into a static list. Every instance shares that list, and callers read
 * it through productList after a successful reply.
 */
namespace NativePlatform
{
    using System.Collections.Generic;
    using TalsaRa;

    public class ProductsResponse : NativePlatformResponseBase<ProductsResponse.Dto>
    {
        public ProductsResponse(System.Action<Dto> onSuccess, System.Action<ErrorDto> onError)
            : base()
        {
            // The callbacks are stored on the base response, which calls them from Success or
            // Error.
            this.onSuccess = onSuccess;
            this.onError = onError;
        }

        /// <summary>
        /// Static, so each successful parse replaces the list for all readers; it stays null until
        /// the first success.
        /// </summary>
        private static List<Product> _productList;
        public static List<Product> productList { get { return _productList; } }

        public class Product
        {
            public string title;
            public string priceString;
            public int price;
            public string description;
            public string productId;
        }

        protected override void OnSuccess()
        {
            // The reply is expected to be a top-level array, not an object matching Dto.
            Product[] responseList = JsonFx.Json.JsonReader.Deserialize<Product[]>(json);

            _productList = new List<Product>();
            foreach (Product item in responseList)
            {
                _productList.Add(item);
            }
        }

        public class Dto : ResponseDtoBase
        {
            public Dto()
                : base()
            {
            }
        }
    }
}
