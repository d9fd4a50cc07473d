/*
 * Settles purchases the native plugin reports as pending, one at a time. It asks the plugin for
 * pending transactions and loads the first into the NativePlatformManager. It then checks that
 * entry's server status, charges it if needed, finishes it in the plugin, records it, and asks the
 * plugin again. The loop ends, and success is reported, when the plugin returns no entries. The
 * current entry is always index 0 of the static list on PaymentRecoveryResponse. A
 * purchase.userDiffer error on the status check drops that entry and moves to the next instead of
 * failing.
 */
using System;
using System.Collections.Generic;
using TalsaRa;
using UnityEngine;

namespace NativePlatform
{
	public class Recovery
	{
		private Action<Recovery>					_onSuccess;
		private Action<ErrorDto>					_onError;
		private ErrorDto							_error;

		private PaymentRecoveryRequest				_paymentRecoveryRequest;

		private PaymentRequest						_paymentRequest;
		private PaymentResponse.Dto					_paymentResponseDto;

		private PurchaseGetRequest					_purchaseGetRequest;
		private PurchaseGetResponse.Dto				_purchaseGetResponseDto;

		private PurchaseChargeRequest				_purchaseChargeRequest;
		private PurchaseChargeResponse.Dto			_purchaseChargeResponseDto;

		private PaymentFinishRequest				_paymentFinishRequest;
		private PaymentFinishResponse.Dto			_paymentFinishResponseDto;

		/// <summary>
		/// Static, so it is shared by all instances; it collects every entry finished in the
		/// current run.
		/// </summary>
		static private List<PaymentRecoveryResponse.Recovery>	_recoveredList;

		private Action<Recovery, Action>			_actionApplyGame;

		public
		Recovery(
				Action<Recovery>					onSuccess,
				Action<ErrorDto>					onError
				)
		{
			_onSuccess = onSuccess;
			_onError = onError;

			// Reset at construction, so recoveredList reflects only the latest run.
			_recoveredList = new List<PaymentRecoveryResponse.Recovery>();

			_actionApplyGame = null;
			
			// PaymentRecovery
			PaymentRecoveryRequest();
		}

		public ErrorDto
		error
		{
			get {
				return _error;
			}
		}

		static public List<PaymentRecoveryResponse.Recovery>
		recoveredList
		{
			get {
				return _recoveredList;
			}
		}

		private bool
		PaymentRecoveryRequest()
		{
			_paymentRecoveryRequest = new PaymentRecoveryRequest(PaymentRecoveryResponse, OnError);
			if (_paymentRecoveryRequest == null)
				return false;

			return true;
		}

		private void
		PaymentRecoveryResponse(
				PaymentRecoveryResponse.Dto		dto)
		{
			List<PaymentRecoveryResponse.Recovery>	recoveryList = NativePlatform.PaymentRecoveryResponse.recoveryList;

			// A missing or empty list is the loop's exit: no pending transactions remain.
			if (recoveryList == null || recoveryList.Count == 0)
			{
				// Recovery Finish
				RecoveryFinish();
				return;
			}

			// The server requests that follow read the tid and user data from the manager, so the
			// first pending entry must be loaded there before they are built.
			NativePlatformManager.Instance.tid = recoveryList[0].tid;
			NativePlatformManager.Instance.productId = recoveryList[0].productId;
			NativePlatformManager.Instance.purchaseData = recoveryList[0].purchaseData;
			NativePlatformManager.Instance.signature = recoveryList[0].signature;

			// PurchaseGet
			PurchaseGetRequest();
		}

		private bool
		PurchaseGetRequest()
		{
			INetworkConnection	connection;

			// Uses a separate error handler so that a user mismatch skips the entry rather than
			// ending the run.
			_purchaseGetRequest = new PurchaseGetRequest(PurchaseGetResponse, OnErrorForPurchaseGetRequest);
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
			_purchaseGetResponseDto = dto;
			// Chosen by status. initiated is charged first, charged goes straight to the game
			// step, refunded is finished without applying, and any other status is charged as
			// well. For example, a charged entry never sends a charge request.
			if (dto.status == "initiated")
			{
				// PurchaseCharge
				PurchaseChargeRequest();
			}
			else if (dto.status == "charged")
			{
				ActionApplyGame();
			}
			else if (dto.status == "refunded")
			{
				// PaymentFinish
				PaymentFinishRequest();
			}
			else
			{
				PurchaseChargeRequest();
			}
		}

		private bool
		PurchaseChargeRequest()
		{
			INetworkConnection	connection;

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
			_purchaseChargeResponseDto = dto;

			ActionApplyGame();
		}

		private void
		ActionApplyGame()
		{

			// ApplyGame
			if (_actionApplyGame != null) {
				// With a hook set, finishing waits until the hook invokes the passed action; the
				// hook stays null in this class, so finishing follows at once.
				_actionApplyGame(this, PaymentFinishRequest);
			}
			else {
				// PaymentFinish
				PaymentFinishRequest();
			}
		}

		private void
		PaymentFinishRequest()
		{
			_paymentFinishRequest = new PaymentFinishRequest(PaymentFinishResponse, OnError);
		}
		
		private void
		PaymentFinishResponse(
				PaymentFinishResponse.Dto	dto)
		{
			_paymentFinishResponseDto = dto;
			// The entry just finished is still at index 0, because the list is only replaced by
			// the next plugin reply, which the recovery request after this line triggers.
			_recoveredList.Add(NativePlatform.PaymentRecoveryResponse.recoveryList[0]);

			// PaymentRecovery
			PaymentRecoveryRequest();
		}

		private void
		RecoveryFinish()
		{
			if (_onSuccess != null) {
				_onSuccess(this);
			}
		}

		private void
		OnError(
				ErrorDto			dto)
		{
			UnityEngine.Debug.Log(dto);
			_error = dto;
			if (_onError != null) {
				_onError(dto);
			}
		}

		private void
		OnErrorForPurchaseGetRequest(
				ErrorDto			dto)
		{
			List<PaymentRecoveryResponse.Recovery>	recoveryList;

			UnityEngine.Debug.Log(dto);

			// Only purchase.userDiffer skips the entry; any other code is stored and reported as a
			// failure.
			if (dto.code.CompareTo("purchase.userDiffer") == 0) {

				recoveryList = NativePlatform.PaymentRecoveryResponse.recoveryList;

				if (recoveryList == null || recoveryList.Count == 0)
				{
					// Recovery Finish
					RecoveryFinish();
					return;
				}

				// The skipped entry is removed from the shared list, and the next one is processed
				// directly without asking the plugin again. For example, with three entries, the
				// second becomes index 0.
				recoveryList.RemoveAt(0);

				NativePlatform.PaymentRecoveryResponse.recoveryList = recoveryList;

				// The handler reads only the static list, so an empty Dto is enough here.
				PaymentRecoveryResponse(new PaymentRecoveryResponse.Dto());
			}
			else {

				_error = dto;
				if (_onError != null) {
					_onError(dto);
				}
			}
		}
	}
}
