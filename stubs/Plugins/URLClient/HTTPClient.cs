// Stands in for URLClient's HTTPClient: sends the HTTPRequest over System.Net.Http on a background task.
using System;
using System.Collections;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace URLClient
{
	public class HTTPClient : IDisposable
	{
		private static readonly HttpClient s_http = new HttpClient(new SocketsHttpHandler { UseCookies = false }) { Timeout = Timeout.InfiniteTimeSpan };

		private readonly HTTPRequest _request;
		private readonly HTTPResponseHandler _handler;
		private CancellationTokenSource _cancel;
		private volatile bool _isDone;
		private volatile bool _quit;

		public HTTPClient(HTTPRequest request) : this(request, new HTTPResponseMemoryStreamHandler())
		{
		}

		public HTTPClient(HTTPRequest request, HTTPResponseHandler handler)
		{
			_request = request;
			_handler = handler;
			ConnectionTimeout = 60f;
		}

		/// <summary>通信全体の制限時間 (秒、実時間)</summary>
		public float ConnectionTimeout { get; set; }

		public bool IsDone { get { return _isDone; } }

		/// <summary>通信できなかったとき。HTTP のエラーステータスは Response の StatusCode に出る</summary>
		public Error Error { get; private set; }

		public IHTTPResponse Response { get; private set; }

		public IEnumerator WaitUntilDone()
		{
			if (_cancel == null)
			{
				_cancel = new CancellationTokenSource();
				if (ConnectionTimeout > 0f)
					_cancel.CancelAfter(TimeSpan.FromSeconds(ConnectionTimeout));
				EngineHost.BeginRequest();
				Task.Run(Send);
			}
			while (!_isDone)
				yield return null;
		}

		private async Task Send()
		{
			try
			{
				using (HttpRequestMessage message = _request.CreateMessage())
				using (HttpResponseMessage response = await s_http.SendAsync(message, _cancel.Token))
				{
					_handler.Receive(await response.Content.ReadAsByteArrayAsync(_cancel.Token));
					Response = new HTTPResponse((int)response.StatusCode, _handler);
				}
			}
			catch (OperationCanceledException e)
			{
				Error = new Error((int)(_quit ? Error.KnownCode.QUIT : Error.KnownCode.TIMEOUT), e.Message);
			}
			catch (HttpRequestException e) when (e.HttpRequestError == HttpRequestError.NameResolutionError)
			{
				Error = new Error((int)Error.KnownCode.FAIL_TO_RESOLVE, e.Message);
			}
			catch (HttpRequestException e) when (e.HttpRequestError == HttpRequestError.ConnectionError)
			{
				Error = new Error((int)Error.KnownCode.FAIL_TO_CONNECT, e.Message);
			}
			catch (Exception e)
			{
				Error = new Error(0, e.Message);
			}
			finally
			{
				_isDone = true;
				EngineHost.EndRequest();
			}
		}

		/// <summary>終わる前に捨てると通信を打ち切る (Error は QUIT)</summary>
		public void Dispose()
		{
			if (_cancel != null && !_isDone)
			{
				_quit = true;
				_cancel.Cancel();
			}
		}
	}
}
