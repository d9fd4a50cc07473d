/*
 * Parses the plugin's product reply, a JSON array of id, title and price, into a static list that
 * ProductsList reads in its success handler. An error clears the list before the base error
 * handling runs, so readers see null rather than products from an earlier reply.
 */
using System;
using System.Collections.Generic;
using TalsaRa;
using UnityEngine;

namespace NativePlatform
{
	// 商品情報取得
	public class ProductsResponse : NativePlatformResponseBase<ProductsResponse.Dto>
	{
		static private List<Product>	_productList;

		// レスポンスデータ
		public class Dto : ResponseDtoBase
		{
		}

		public class Product
		{
			public string		productId;
			public string		title;
			public string		price;
		}

		public ProductsResponse(
				Action<Dto>					onSuccess,
				Action<ErrorDto>			onError
				)
		{
			this.onSuccess	= onSuccess;
			this.onError	= onError;
		}

		static public List<Product>
		productList
		{
			get {
				return _productList;
			}
			set {
				_productList = value;
			}
		}

		protected override void
		OnSuccess()
		{
			Product[]		products;

			// A null json or a null parse result leaves the previous list in place.
			if (json != null) {
				UnityEngine.Debug.Log(json);
				products = JsonFx.Json.JsonReader.Deserialize<Product[]>(json);
				if (products != null) {
					UnityEngine.Debug.Log(products.Length);
					_productList = new List<Product>();
					foreach(Product product in products) {
						UnityEngine.Debug.Log("productId:" + product.productId);
						_productList.Add(product);
					}
				}
			}
		}

		protected override void
		OnError(
				string				req,
				string				res,
				string				err
				)
		{
			// Cleared before base.OnError runs.
			_productList = null;
			base.OnError(req, res, err);
		}
	}
}
