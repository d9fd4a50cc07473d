/*
 * Runs one request as a coroutine on the NetworkManager: Connect clears the error and starts Send,
 * and WaitForCompletion yields until isConnecting is false. Send merges the headers, serializes
 * the body, optionally compresses and then encrypts it, and posts it with WWW under a real-time
 * timeout. The reply is decrypted and decompressed in reverse order and parsed into response.data
 * or response.error. The error is copied before isConnecting is cleared, and Success or Error on
 * the response is called last.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace TalsaRa
{
	/// <summary>
	/// 1リクエスト分の通信 (WWW で送り、結果をレスポンスへ渡す)
	/// </summary>
	public class NetworkConnection<TRequest, TResponse, TResponseDto> : INetworkConnection
		where TRequest : RequestParameterBase<TResponse, TResponseDto>
		where TResponse : ResponseParameterBase<TResponseDto>
		where TResponseDto : ResponseDtoBase
	{
		private TRequest			_request;
		private INetworkSettings	_settings;

		public ErrorDto error { get; private set; }
		public bool isConnecting { get; private set; }

		public NetworkConnection(TRequest request, INetworkSettings settings)
		{
			_request = request;
			_settings = settings;
		}

		/// <summary>
		/// 通信開始
		/// </summary>
		public void Connect(NetworkManager manager)
		{
			isConnecting = true;
			error = null;
			manager.StartCoroutine(Send());
		}

		/// <summary>
		/// 通信終了まで待つ
		/// </summary>
		public IEnumerator WaitForCompletion()
		{
			while (isConnecting)
			{
				yield return null;
			}
		}

		private IEnumerator Send()
		{
			_settings.PreProcessConnection();

			// Builds a new dictionary, so request headers and the fixed entries below can override
			// keys without touching the settings' headers.
			var header = new Dictionary<string, string>(_settings.GetCommonHeader());
			foreach (var pair in _request.GenerateHeaderParameter())
			{
				header[pair.Key] = pair.Value;
			}
			// Set after the request's own headers, so the content type always ends up as JSON.
			header["Content-Type"] = "application/json";
			if (!string.IsNullOrEmpty(_settings.GetAuthUser()))
			{
				string auth = _settings.GetAuthUser() + ":" + _settings.GetAutoPassword();
				// The user and password are joined with a colon and sent as UTF-8 Base64 in a
				// Basic Authorization header.
				header["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(auth));
			}

			byte[] body = Encoding.UTF8.GetBytes(_settings.JsonSerialize(_request.GenerateBodyParameter()));
			if (_request.isCompress)
			{
				body = _settings.CompressBinary(body);
			}
			if (_request.isEncrypt)
			{
				body = _settings.EncryptBinary(body);
			}

			var www = new WWW(_settings.GetHostName() + _request.path, body, header);
			// realtimeSinceStartup keeps the timeout counting even when Time.timeScale is 0.
			float limit = Time.realtimeSinceStartup + _settings.RequestTimeout;
			while (!www.isDone && Time.realtimeSinceStartup < limit)
			{
				yield return null;
			}

			TResponse response = _request.response;
			// Clears values left on the response object by an earlier call.
			response.data = null;
			response.error = null;
			response.json = null;
			if (!www.isDone)
			{
				response.error = new ErrorDto() { code = "timeout", message = "request timeout" };
			}
			else
			{
				byte[] bytes = www.bytes;
				// An empty body is not decrypted.
				if (_request.isEncrypt && bytes.Length > 0)
				{
					bytes = _settings.DecryptBinary(bytes, _settings.GetEncryptCode(), _settings.GenerateEncryptParameter());
				}
				if (_settings.IsCompress(bytes))
				{
					bytes = _settings.DecompressBinary(bytes);
				}
				response.json = Encoding.UTF8.GetString(bytes);
				try
				{
					// When www reports an error, the body is parsed as an ErrorDto; otherwise it
					// is parsed as the response type.
					if (www.error == null)
					{
						response.data = _settings.JsonDeserialize<TResponseDto>(response.json);
					}
					else
					{
						response.error = _settings.JsonDeserialize<ErrorDto>(response.json);
					}
				}
				catch (Exception e)
				{
					Debug.LogWarning("NetworkConnection: " + e.Message);
					// A failed parse of an error body is not recorded here; the check below
					// supplies a network error instead.
					if (www.error == null)
					{
						response.data = null;
						response.error = new ErrorDto() { code = "deserialize", message = e.Message };
					}
				}
				// Falls back to the www error text when the server sent no usable error code, for
				// example with an empty body.
				if (www.error != null && (response.error == null || string.IsNullOrEmpty(response.error.code)))
				{
					response.error = new ErrorDto() { code = "network", message = www.error };
				}
			}

			_settings.PostProcessConnection();
			// Copied before isConnecting is cleared, so code waiting on the flag reads the final
			// error.
			error = response.error;
			isConnecting = false;
			if (error == null)
			{
				response.Success();
			}
			else
			{
				response.Error();
			}
		}
	}
}
