/*
 * Builds the list of purchasable products in two chained steps. First, a server products-list
 * request returns the catalogue keyed by product id. Second, those ids are sent to the native
 * plugin, whose reply gives the products actually available. Both results are read from static
 * lists on the response classes, not from the DTOs passed to the handlers. After the plugin reply,
 * the caller's success callback receives this object, which then answers id lookups that combine
 * both sources; any failure goes to the error callback and is kept in error.
 */
using System;
using System.Collections.Generic;
using TalsaRa;

namespace NativePlatform
{
	public class ProductsList
	{
		/// <summary>
		/// Static, so the id list is shared by every instance and replaced whenever any instance
		/// completes the second step.
		/// </summary>
		private static List<string>	_productIdList = new List<string>();

		private Action<ProductsList>			_onSuccess;
		private Action<ErrorDto>				_onError;
		private ErrorDto						_error;

		private ProductsListRequest				_productsListRequest;
		/// <summary>
		/// Server catalogue keyed by product id.
		/// </summary>
		Dictionary<string, ProductsListResponse.Product> _productListAll;

		private ProductsRequest					_productsRequest;
		/// <summary>
		/// Products the plugin reports as available.
		/// </summary>
		private List<ProductsResponse.Product>	_productListAvailable;

		public
		ProductsList(
				Action<ProductsList>	onSuccess,
				Action<ErrorDto>		onError
				)
		{
			_onSuccess = onSuccess;
			_onError = onError;
			
			ProductsListRequest();
		}

		public ErrorDto
		error
		{
			get {
				return _error;
			}
		}

		private bool
		ProductsListRequest()
		{
			INetworkConnection	connection;

			UnityEngine.Debug.Log("ProductsListRequest");

			// If the request has no response attached, nothing is sent and false is returned.
			_productsListRequest = new ProductsListRequest(ProductsListResponse, OnError);
			if (_productsListRequest.response == null)
				return false;

			connection = NativePlatformManager.Instance.
				Request<ProductsListRequest,
					ProductsListResponse,
					ProductsListResponse.Dto>(_productsListRequest);
			NativePlatformManager.Instance.Connect(connection);
			
			return true;
		}

		private void
		ProductsListResponse(
				ProductsListResponse.Dto		dto)
		{
			List<string>	nameSet;

			UnityEngine.Debug.Log("ProductsListResponse");

			// Read from the static productList on the response class; the dto argument is not
			// used.
			_productListAll = NativePlatform.ProductsListResponse.productList;
			nameSet = new List<string>();

			if (_productListAll != null) {
				foreach (KeyValuePair<string, ProductsListResponse.Product> pair in _productListAll)
				{
					nameSet.Add(pair.Key);
				}
			}

			// Called even when the catalogue is null or empty, in which case the plugin is asked
			// about an empty id list.
			ProductGetRequest(nameSet);
		}

		private bool
		ProductGetRequest(
				List<string>			productIdList)
		{
			UnityEngine.Debug.Log("ProductGetRequest");
			// The ProductsRequest constructor calls the plugin itself, so no manager connection is
			// set up here.
			_productsRequest = new ProductsRequest(productIdList,
													ProductGetResponse,
													OnError);
			return true;
		}

		private void
		ProductGetResponse(
				ProductsResponse.Dto	dto)
		{
			UnityEngine.Debug.Log("ProductGetResponse");
			_productListAvailable = ProductsResponse.productList;

			// Replaced on every reply, so ids from an earlier fetch are dropped even when the
			// plugin returns nothing.
			_productIdList = new List<string>();

			if (_productListAvailable != null) {
				foreach (ProductsResponse.Product product in _productListAvailable) {
					_productIdList.Add(product.productId);
				}
			}
			if (_onSuccess != null) {
				_onSuccess(this);
			}
		}

		private void
		OnError(
				TalsaRa.ErrorDto	dto)
		{
			UnityEngine.Debug.Log(dto);
			_error = dto;
			if (_onError != null) {
				_onError(dto);
			}
		}

		public List<string>
		GetProductIdList()
		{
			return _productIdList;
		}

		/// <summary>
		/// Returns true only when productId appears in both the available list and the catalogue.
		/// The available list is searched first, and the catalogue only if a match was found there.
		/// For example, an id the server lists but the plugin does not report yields false with
		/// both outputs null. An id the plugin reports but the catalogue lacks yields false with
		/// only product2 set.
		/// </summary>
		public bool
		GetProduct(
				string							productId,
				out ProductsListResponse.Product	product1,
				out ProductsResponse.Product	product2)
		{
			product1 = null;
			product2 = null;

			if (string.IsNullOrEmpty(productId)) {
				return false;
			}

			if (_productListAvailable != null)
			{
				foreach (ProductsResponse.Product product in _productListAvailable)
				{
					if (product == null)
						continue;
					if (product.productId != productId)
						continue;
					product2 = product;
					break;
				}
			}

			if (product2 == null) {
				return false;
			}

			if (_productListAll != null)
			{
				foreach (KeyValuePair<string, ProductsListResponse.Product> pair in _productListAll)
				{
					if (pair.Key == null)
						continue;
					if (pair.Value == null)
						continue;
					if (pair.Key != productId)
						continue;
					product1 = pair.Value;
					break;
				}
			}

			if (product1 == null) {
				return false;
			}

			return true;
		}
	}
}
