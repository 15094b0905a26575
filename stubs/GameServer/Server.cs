// Stand-in game server: the listeners, the links and the dispatch of each request to its area.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace GameServer
{
	/// <summary>
	/// The stand-in game server, usable in-process (Start, Stop) and from the command line (Program). On
	/// 127.0.0.1 only it listens for the login link on the port it is given, for the map link on a second port
	/// below 32768 (the client reads the map port as a short) that the login answer names, and, when the
	/// client's settings (Resources/otherdata/config/gameconfig.json, m_strUrlHead) point its web requests at
	/// this machine, for those web requests (the server list). Every area under Areas/ registers its answers
	/// with the router; requests are answered one at a time against the run's World.
	/// </summary>
	public sealed class Server
	{
		const int MAX_MAP_PORT = short.MaxValue;

		readonly object m_lock = new object();
		readonly List<Link> m_links = new List<Link>();
		readonly List<Task> m_loops = new List<Task>();
		TcpListener m_login, m_map;
		HttpListener m_web;
		TextWriter m_output = TextWriter.Synchronized(Console.Out);

		/// <summary>Where the game's tables and settings are read; Resources/ next to the program by default.</summary>
		public string ResourcesRoot { get; set; } = Tables.DefaultRoot;

		/// <summary>Where the server writes what it does, one line an event; the console by default.</summary>
		public TextWriter Output
		{
			get { return m_output; }
			set { m_output = TextWriter.Synchronized(value ?? TextWriter.Null); }
		}

		public World World { get; private set; }
		public Router Router { get; private set; }
		public bool Running { get; private set; }

		public int LoginPort { get { return World != null ? World.LoginPort : 0; } }
		public int MapPort { get { return World != null ? World.MapPort : 0; } }
		public int WebPort { get { return World != null ? World.WebPort : 0; } }

		/// <summary>
		/// Loads the tables, registers the areas and starts listening: the login link on port (0 takes a free
		/// one), then the web answers where the client's settings send them, then the map link on the first free
		/// port after the login port (from 20000 when that is not below 32768). Throws when the login port or
		/// no map port can be had; a web port in use is only reported.
		/// </summary>
		public void Start(int port)
		{
			if (Running) throw new InvalidOperationException("the server is running");
			World = new World(new Tables(ResourcesRoot), line => Log("{0}", line));
			if (int.TryParse(Environment.GetEnvironmentVariable("GAME_SERVER_NEW_ROLE_LEVEL"), out int newRoleLevel)) World.NewRoleLevel = newRoleLevel;
			if (int.TryParse(Environment.GetEnvironmentVariable("GAME_SERVER_NEW_ROLE_GOLD"), out int newRoleGold)) World.NewRoleGold = newRoleGold;
			foreach (string entry in (Environment.GetEnvironmentVariable("GAME_SERVER_NEW_ROLE_ITEMS") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
			{
				string[] pair = entry.Split(':');
				if (pair.Length == 2 && int.TryParse(pair[0], out int itemId) && int.TryParse(pair[1], out int count)) World.NewRoleItems.Add((itemId, count));
			}
			foreach (string entry in (Environment.GetEnvironmentVariable("GAME_SERVER_NEW_ROLE_HEROES") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
			{
				string[] pair = entry.Split(':');
				int star = 0;
				if (int.TryParse(pair[0], out int heroType) && (pair.Length == 1 || int.TryParse(pair[1], out star))) World.NewRoleHeroes.Add((heroType, star));
			}
			World.Scheduler = RunLater;
			Router = new Router();
			foreach (Type type in typeof(Server).Assembly.GetTypes().Where(t => typeof(IArea).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface).OrderBy(t => t.Name))
				((IArea)Activator.CreateInstance(type, true)).Register(Router, World);

			ReportSink.Start();
			m_login = Listen(port);
			World.LoginPort = ((IPEndPoint)m_login.LocalEndpoint).Port;
			StartWeb();
			int first = World.LoginPort < MAX_MAP_PORT ? World.LoginPort + 1 : 20000;
			for (int p = first; p <= MAX_MAP_PORT && m_map == null; ++p)
			{
				try { m_map = Listen(p); } catch (SocketException) { }
			}
			if (m_map == null)
			{
				m_login.Stop();
				StopWeb();
				throw new InvalidOperationException("no free map port below 32768");
			}
			World.MapPort = ((IPEndPoint)m_map.LocalEndpoint).Port;
			Running = true;
			m_loops.Add(AcceptLoop(m_login, LinkKind.Login));
			m_loops.Add(AcceptLoop(m_map, LinkKind.Map));
			if (m_web != null) m_loops.Add(WebLoop());
			Log("listening on {0}: login {1}, map {2}, web {3}", World.Host, World.LoginPort, World.MapPort, World.WebPort == 0 ? "none" : World.WebPort.ToString());
			Log("answers: {0}", string.Join(", ", Router.Answered()));
		}

		/// <summary>Closes the listeners and every link, and waits a little for their loops to end.</summary>
		public void Stop()
		{
			Link[] links;
			lock (m_lock)
			{
				if (!Running) return;
				Running = false;
				links = m_links.ToArray();
			}
			m_login.Stop();
			m_map.Stop();
			StopWeb();
			foreach (Link link in links) link.Close();
			Task[] loops;
			lock (m_lock)
			{
				loops = m_loops.ToArray();
				m_loops.Clear();
			}
			try { Task.WaitAll(loops, TimeSpan.FromSeconds(5)); } catch (AggregateException) { }
			m_login = m_map = null;
			Log("stopped");
		}

		public void Log(string format, params object[] args)
		{
			m_output.WriteLine(DateTime.Now.ToString("HH:mm:ss ") + string.Format(format, args));
		}

		static TcpListener Listen(int port)
		{
			var listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			return listener;
		}

		async Task AcceptLoop(TcpListener listener, LinkKind kind)
		{
			while (true)
			{
				Socket socket;
				try { socket = await listener.AcceptSocketAsync().ConfigureAwait(false); }
				catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException || ex is InvalidOperationException) { return; }
				var link = new Link(this, socket, kind);
				lock (m_lock)
				{
					if (!Running)
					{
						link.Close();
						return;
					}
					m_links.Add(link);
					m_loops.Add(Task.Run(link.RunAsync));
				}
				Log("{0} link opened from {1}", kind, socket.RemoteEndPoint);
			}
		}

		/// <summary>Answers one request with its area's handler, one request at a time, then raises World.Handled.</summary>
		internal void Dispatch(Link link, PacketReader request)
		{
			lock (m_lock)
			{
				if (!link.IsOpen) return;
				Handler handler = Router.Find(request);
				if (handler == null)
				{
					string code = request.PeekSByte(out sbyte c) ? " (first byte " + c + ")" : "";
					Log("{0} link: no answer for command {1}{2}", link.Kind, request.Id, code);
					return;
				}
				try
				{
					handler(link, request);
					World.OnHandled();
				}
				catch (Exception ex)
				{
					Log("{0} link: command {1} failed: {2}", link.Kind, request.Id, ex.Message);
				}
			}
		}

		/// <summary>World.Later: the action runs after the delay under the lock the requests are answered under, then World.Handled.</summary>
		void RunLater(double seconds, Action action)
		{
			Task.Delay(TimeSpan.FromSeconds(seconds)).ContinueWith(_ =>
			{
				lock (m_lock)
				{
					if (!Running) return;
					try { action(); World.OnHandled(); }
					catch (Exception ex) { Log("a later action failed: {0}", ex.Message); }
				}
			});
		}

		internal void OnClosed(Link link)
		{
			lock (m_lock)
			{
				m_links.Remove(link);
				if (link.Role != null && link.Role.MapLink == link) link.Role.MapLink = null;
			}
			Log("{0} link closed{1}", link.Kind, link.Account != null ? " (account " + link.Account.Name + ")" : link.Role != null ? " (role " + link.Role.Name + ")" : "");
		}

		/// <summary>
		/// Serves the web answers on the loopback port of the client's current web address (gameconfig.json:
		/// configs[current].m_strUrlHead); nothing when that address is not on this machine or the port is taken.
		/// </summary>
		void StartWeb()
		{
			string config = World.Tables.ReadConfig("gameconfig.json");
			if (config == null) return;
			Uri head;
			using (JsonDocument doc = JsonDocument.Parse(config))
			{
				JsonElement root = doc.RootElement;
				int current = root.TryGetProperty("current", out JsonElement c) ? c.GetInt32() : 0;
				if (!root.TryGetProperty("configs", out JsonElement configs) || current < 0 || current >= configs.GetArrayLength()) return;
				if (!configs[current].TryGetProperty("m_strUrlHead", out JsonElement url)) return;
				if (!Uri.TryCreate(url.GetString().Replace("{0}", ""), UriKind.Absolute, out head)) return;
			}
			if (!IPAddress.TryParse(head.Host, out IPAddress ip) || !IPAddress.IsLoopback(ip) || head.Scheme != "http") return;
			var web = new HttpListener();
			web.Prefixes.Add(string.Format("http://{0}:{1}/", World.Host, head.Port));
			try
			{
				web.Start();
			}
			catch (Exception ex) when (ex is HttpListenerException || ex is SocketException)
			{
				Log("web port {0} not served: {1}", head.Port, ex.Message);
				return;
			}
			m_web = web;
			World.WebPort = head.Port;
		}

		void StopWeb()
		{
			if (m_web == null) return;
			try { m_web.Close(); } catch (Exception) { }
			m_web = null;
		}

		async Task WebLoop()
		{
			HttpListener web = m_web;
			while (true)
			{
				HttpListenerContext context;
				try { context = await web.GetContextAsync().ConfigureAwait(false); }
				catch (Exception ex) when (ex is HttpListenerException || ex is ObjectDisposedException || ex is InvalidOperationException) { return; }
				string path = context.Request.Url.AbsolutePath.TrimStart('/');
				string body;
				lock (m_lock)
				{
					WebHandler handler = Router.FindWeb(path);
					body = handler != null ? handler(context.Request.Url.Query.TrimStart('?')) : null;
				}
				byte[] bytes = Encoding.UTF8.GetBytes(body ?? "not found");
				context.Response.StatusCode = body != null ? 200 : 404;
				context.Response.ContentType = "text/plain; charset=utf-8";
				try
				{
					context.Response.OutputStream.Write(bytes, 0, bytes.Length);
					context.Response.Close();
				}
				catch (Exception ex) when (ex is HttpListenerException || ex is IOException || ex is ObjectDisposedException) { }
				Log("web {0}: {1}", path, body != null ? "answered" : "not found");
			}
		}
	}
}
