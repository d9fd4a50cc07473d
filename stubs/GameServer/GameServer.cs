// Stands in for the game's servers on 127.0.0.1: routes each request by its first path segment (the game's own host name) to the game API or the platform API.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace GameServer
{
	/// <summary>
	/// The server: <c>var server = GameServer.Start(port); server.Url; server.Dispose()</c>.
	/// The game reaches it through UCHIHIME_SERVER=server.Url (the engine maps scheme://host/path to Url/host/path).
	/// </summary>
	public sealed class GameServer : IDisposable
	{
		/// <summary>The game API host (GameDefine.APP_SERVER_DOMAIN).</summary>
		public const string GameHost = "uh.game-server.example";
		/// <summary>The platform API host (NativePlatformSettingUchihime.GetHostName()).</summary>
		public const string PlatformHost = "platform-api.example";

		readonly HttpListener _listener = new HttpListener();
		readonly object _lock = new object();
		readonly GameApi _game;
		readonly PlatformApi _platform;

		/// <summary>http://127.0.0.1:port</summary>
		public string Url { get; }

		/// <summary>While true, mainte.json announces a maintenance now and every game API call answers 503.</summary>
		public bool Maintenance { get; set; }

		/// <summary>While true, the release check turns the campaign on (daily notice window, friend invites).</summary>
		public bool Campaign { get; set; }

		GameServer(int port)
		{
			var data = new DataSet(Path.Combine(AppContext.BaseDirectory, "GameServerData"));
			var users = new Users(data);
			_game = new GameApi(this, data, users);
			_platform = new PlatformApi(data, users);
			Url = "http://127.0.0.1:" + port;
			_listener.Prefixes.Add(Url + "/");
			_listener.Start();
			Task.Run(Loop);
		}

		/// <summary>Starts the server on the port given, or on a free one (0).</summary>
		public static GameServer Start(int port = 0)
		{
			if (port == 0)
			{
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			return new GameServer(port);
		}

		public void Dispose()
		{
			_listener.Close();
		}

		async Task Loop()
		{
			while (_listener.IsListening)
			{
				HttpListenerContext context;
				try { context = await _listener.GetContextAsync(); }
				catch (Exception) { return; }
				_ = Task.Run(() => Handle(context));
			}
		}

		void Handle(HttpListenerContext context)
		{
			HttpListenerResponse res = context.Response;
			try
			{
				string path = context.Request.Url.AbsolutePath.TrimStart('/');
				int slash = path.IndexOf('/');
				string host = slash < 0 ? path : path.Substring(0, slash);
				string rest = slash < 0 ? "" : path.Substring(slash + 1);
				byte[] body;
				using (var ms = new MemoryStream())
				{
					context.Request.InputStream.CopyTo(ms);
					body = ms.ToArray();
				}
				Answer answer;
				lock (_lock)
				{
					answer = host == GameHost ? _game.Handle(context.Request, rest, body)
						: host == PlatformHost ? _platform.Handle(context.Request, rest, body)
						: new Answer(404, Encoding.UTF8.GetBytes("unknown host " + host));
				}
				res.StatusCode = answer.Status;
				res.ContentType = answer.ContentType;
				res.OutputStream.Write(answer.Body, 0, answer.Body.Length);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("GameServer: " + e);
				res.StatusCode = 500;
			}
			finally
			{
				res.Close();
			}
		}

		/// <summary>Runs alone: dotnet run --project stubs/GameServer -- --port 5080; lines on stdin switch maintenance and the campaign.</summary>
		public static void Main(string[] args)
		{
			int i = Array.IndexOf(args, "--port");
			using (GameServer server = Start(i >= 0 ? int.Parse(args[i + 1]) : 5080))
			{
				Console.WriteLine("GameServer listening on " + server.Url + " (set UCHIHIME_SERVER=" + server.Url + "); Ctrl+C stops it");
				Console.WriteLine("switches (a line each): maintenance on|off, campaign on|off");
				var stop = new TaskCompletionSource<bool>();
				Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.TrySetResult(true); };
				Task.Run(() =>
				{
					string line;
					while ((line = Console.ReadLine()) != null)
					{
						string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
						bool on = w.Length == 2 && w[1] == "on", known = w.Length == 2 && (on || w[1] == "off");
						if (known && w[0] == "maintenance")
						{
							server.Maintenance = on;
							Console.WriteLine("maintenance " + (server.Maintenance ? "on" : "off"));
						}
						else if (known && w[0] == "campaign")
						{
							server.Campaign = on;
							Console.WriteLine("campaign " + (server.Campaign ? "on" : "off"));
						}
						else
						{
							Console.WriteLine("switches: maintenance on|off, campaign on|off");
						}
					}
				});
				stop.Task.Wait();
			}
		}
	}

	/// <summary>An HTTP answer.</summary>
	sealed class Answer
	{
		public int Status;
		public byte[] Body;
		public string ContentType = "application/json";

		public Answer(int status, byte[] body, string contentType = "application/json")
		{
			Status = status;
			Body = body;
			ContentType = contentType;
		}

		public static Answer Json(object value, int status = 200)
		{
			return new Answer(status, Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value)));
		}
	}

	/// <summary>A refused request: the HTTP status and the error the game reads (SgApiErrorResponseInfo: code, type = GameDefine.ErrorActionType, msg).</summary>
	sealed class ApiError : Exception
	{
		public int Status = 400;
		public int Code;
		public int Type;

		public ApiError(string msg, int code = 1, int type = 0) : base(msg)
		{
			Code = code;
			Type = type;
		}
	}
}
