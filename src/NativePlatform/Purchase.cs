/*
 * Runs one purchase as a chain of callbacks, with each step's success handler starting the next.
 * The steps are: register the purchase on the server to get a tid, start the native payment, read
 * the purchase back from the server, charge it, finish the transaction in the plugin, and report
 * success. Server steps go through NativePlatformManager Request and Connect, while the payment
 * and finish steps call the plugin from their request constructors. Several requests read the tid
 * from the NativePlatformManager singleton rather than from this object, so that shared state
 * links the steps. Every failure goes to one error handler, which stores the error and starts no
 * further step.
 */
using System;
using TalsaRa;
using UnityEngine;

namespace NativePlatform
{
	public class Purchase
	{
		private Action<Purchase>				_onSuccess;
		private Action<ErrorDto>				_onError;
		private ErrorDto						_error;

		private PurchaseRegisterRequest			_purchaseRegisterRequest;
		private PurchaseRegisterResponse.Dto	_purchaseRegisterResponseDto;

		private PaymentRequest					_paymentRequest;
		private PaymentResponse.Dto				_paymentResponseDto;

		private PurchaseGetRequest				_purchaseGetRequest;
		private PurchaseGetResponse.Dto			_purchaseGetResponseDto;

		private PurchaseChargeRequest			_purchaseChargeRequest;
		private PurchaseChargeResponse.Dto		_purchaseChargeResponseDto;

		private PaymentFinishRequest			_paymentFinishRequest;
		private PaymentFinishResponse.Dto		_paymentFinishResponseDto;

		private string							_tid;
		private string							_productId;
		private int								_quantity;
		private string							_description;

		/// <summary>
		/// When set, this hook runs after the charge and receives the action that finishes the
		/// payment; it is null here, so finishing follows the charge directly.
		/// </summary>
		private Action<Purchase, Action>		_actionApplyGame;

		public
		Purchase(
				string						productId,
				string						description,
				Action<Purchase>			onSuccess,
				Action<ErrorDto>			onError
				)
		{
			_productId = productId;
			_description = description;
			// Each purchase is for exactly one unit.
			_quantity = 1;

			_onSuccess = onSuccess;
			_onError = onError;

			_actionApplyGame = null;

			// PurchaseRegister
			PurchaseRegisterRequest();
		}

		public string
		tid
		{
			get {
				return _tid;
			}
		}

		public ErrorDto
		error
		{
			get {
				return _error;
			}
		}

		private bool
		PurchaseRegisterRequest()
		{
			INetworkConnection	connection;

			UnityEngine.Debug.Log("PurchaseRegisterRequest");
			var	dto = new PurchaseRegisterRequest.Dto();
			// The Dto creates its nested purchase object itself, so these fields can be assigned
			// directly.
			dto.purchase.productId = _productId;
			dto.purchase.description = _description;
			_purchaseRegisterRequest = new PurchaseRegisterRequest(dto, PurchaseRegisterResponse, OnError);
			if (_purchaseRegisterRequest.response == null)
				return false;

			connection = NativePlatformManager.Instance.
				Request<PurchaseRegisterRequest,
					PurchaseRegisterResponse,
					PurchaseRegisterResponse.Dto>(_purchaseRegisterRequest);
			NativePlatformManager.Instance.Connect(connection);
			
			return true;
		}

		private void
		PurchaseRegisterResponse(
				PurchaseRegisterResponse.Dto		dto)
		{
			UnityEngine.Debug.Log("PurchaseRegisterResponse");
			_purchaseRegisterResponseDto = dto;

			// The tid identifies the purchase in every later step; PurchaseRegisterResponse also
			// copies it to the manager, where PurchaseGetRequest and PurchaseChargeRequest read
			// it.
			_tid = _purchaseRegisterResponseDto.tid;

			// Payment
			PaymentRequest();
		}

		private bool
		PaymentRequest()
		{
			UnityEngine.Debug.Log("PaymentRequest");
			var dto = new PaymentRequest.Dto();
			dto.tid = _tid;
			dto.productId = _productId;
			dto.quantity = _quantity;
			// The plugin is called inside this constructor, so the payment starts here without a
			// manager connection.
			_paymentRequest = new PaymentRequest(dto, PaymentResponse, OnError);
			if (_paymentRequest == null)
				return false;

			return true;
		}
		
		private void
		PaymentResponse(
				PaymentResponse.Dto		dto)
		{
			UnityEngine.Debug.Log("PaymentResponse");
			_paymentResponseDto = dto;

			// PurchaseGet
			PurchaseGetRequest();
		}

		private bool
		PurchaseGetRequest()
		{
			INetworkConnection	connection;

			UnityEngine.Debug.Log("PurchaseGetRequest");
			// This request builds its body from the manager's tid and user token, so the manager
			// must hold the registered tid by this point.
			_purchaseGetRequest = new PurchaseGetRequest(PurchaseGetResponse, OnError);
			if (_purchaseGetRequest.response == null)
				return false;

			connection = NativePlatformManager.Instance.
				Request<PurchaseGetRequest,
					PurchaseGetResponse,
					PurchaseGetResponse.Dto>(_purchaseGetRequest);
			NativePlatformManager.Instance.Connect(connection);
			
			return true;
		}
		
		private void
		PurchaseGetResponse(
				PurchaseGetResponse.Dto		dto)
		{
			UnityEngine.Debug.Log("PurchaseGetResponse");
			_purchaseGetResponseDto = dto;

			// PurchaseCharge
			PurchaseChargeRequest();
		}

		private bool
		PurchaseChargeRequest()
		{
			INetworkConnection	connection;

			UnityEngine.Debug.Log("PurchaseChargeRequest");
			_purchaseChargeRequest = new PurchaseChargeRequest(PurchaseChargeResponse, OnError);
			if (_purchaseChargeRequest.response == null)
				return false;

			connection = NativePlatformManager.Instance.
				Request<PurchaseChargeRequest,
					PurchaseChargeResponse,
					PurchaseChargeResponse.Dto>(_purchaseChargeRequest);
			NativePlatformManager.Instance.Connect(connection);
			
			return true;
		}
		
		private void
		PurchaseChargeResponse(
				PurchaseChargeResponse.Dto		dto)
		{
			UnityEngine.Debug.Log("PurchaseChargeResponse");
			_purchaseChargeResponseDto = dto;
			// With a hook set, finishing waits until the hook invokes the supplied action.
			if (_actionApplyGame != null) {
				_actionApplyGame(this, PaymentFinishRequest);
			}
			else {
				// PaymentFinish
				PaymentFinishRequest();
			}
		}

		/// <summary>
		/// The finish request takes its tid from the manager singleton when it is constructed.
		/// </summary>
		private void
		PaymentFinishRequest()
		{
			UnityEngine.Debug.Log("PaymentFinishRequest");
			var dto = new PaymentFinishRequest.Dto();
			dto.tid = _tid;
			_paymentFinishRequest = new PaymentFinishRequest(PaymentFinishResponse, OnError);
		}
		
		private void
		PaymentFinishResponse(
				PaymentFinishResponse.Dto	dto)
		{
			_paymentFinishResponseDto = dto;

			// PurchaseFinish
			PurchaseFinish();
		}

		private void
		PurchaseFinish()
		{
			// Success is reported only after the plugin's finish reply arrives.
			if (_onSuccess != null) {
				_onSuccess(this);
			}
		}

		private void
		OnError(
				ErrorDto			dto)
		{
			// Kept so callers can read it through error after the callback.
			_error = dto;
			if (_onError != null) {
				_onError(dto);
			}
		}
	}
}
