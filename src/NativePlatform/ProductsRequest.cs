/*
 * Asks the native plugin for details of the given product ids, sent as one JSON string array;
 * ProductsResponse parses the reply into its static list.
 */
using System;
using System.Collections.Generic;
using TalsaRa;
using UnityEngine;

namespace NativePlatform
{
	// 商品情報取得
	public class ProductsRequest : NativePlatformRequestBase<ProductsResponse, ProductsResponse.Dto>
	{
		// リクエストデータ
		public class Dto : RequestDtoBase
		{
		}

		private List<string>						_productIdList;

		public ProductsRequest(List<string> productIdList, Action<ProductsResponse.Dto> onSuccess, Action<ErrorDto> onError)
		{
			_productIdList = productIdList;

			response = new ProductsResponse(onSuccess, onError);
			RequestPlugin();
		}

		public override string
		method
		{
			get {
				return "dummy";
			}
		}

		private void
		RequestPlugin()
		{
			string			req;

			// The id list is passed to the plugin as JSON text; for example, two ids become a
			// two-element array string.
			req = JsonFx.Json.JsonWriter.Serialize(_productIdList);

			PluginPurchase	plugin = PluginPurchase.instance;

			if (plugin == null) {
				return;
			}
			
			plugin.ProductsRequest(req, ResponsePlugin);
		}
	}
}
