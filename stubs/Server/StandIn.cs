// Part of the stand-in for the game's servers: the running server. Start opens the login and
// base TCP ports and the HTTP port on 127.0.0.1; everything it holds is changed under one lock.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Bralefen;
using Bralefen.Common;

namespace Server
{
    public sealed partial class StandIn : IDisposable
    {
        /// <summary>Free-play accounts start with this much.</summary>
        public const int FREE_PLAY_MONEY = 10000;

        readonly object m_sync = new object();
        readonly Random m_random = new Random();
        readonly List<Account> m_accounts = new List<Account>();
        readonly List<GameDef> m_games = new List<GameDef>();
        readonly List<string> m_news = new List<string>();
        readonly List<Connection> m_connections = new List<Connection>();
        readonly List<TcpListener> m_listeners = new List<TcpListener>();
        volatile bool m_stopped;

        /// <summary>Where the stand-in writes what it does; null keeps it quiet.</summary>
        public static Action<string> Log = (text) => Console.WriteLine("[server] " + text);

        public int TcpPort { get; private set; }
        public int BasePort { get; private set; }
        public int HttpPort { get; private set; }
        public readonly Jackpots Jackpots = new Jackpots();

        /// <summary>
        /// The client version that the version XML names and the package folders carry; set
        /// another to make the client update.
        /// </summary>
        public string Version = lannelio.Version.MB_VERSION;

        public string ApkName = "IGLobbyMobile";

        /// <summary>
        /// Starts on 127.0.0.1; a port of 0 takes a free one (read the chosen ports back).
        /// </summary>
        public static StandIn Start(int tcpPort, int httpPort)
        {
            return Start(tcpPort, httpPort, 0);
        }

        public static StandIn Start(int tcpPort, int httpPort, int basePort)
        {
            StandIn server = new StandIn();
            server.Load();
            server.TcpPort = server.Listen(tcpPort, (client) => server.Serve(new Connection(client, false)));
            server.BasePort = server.Listen(basePort, (client) => server.Serve(new Connection(client, true)));
            server.HttpPort = server.Listen(httpPort, server.ServeHttp);
            Thread tick = new Thread(server.TickLoop);
            tick.IsBackground = true;
            tick.Start();
            Say("login 127.0.0.1:" + server.TcpPort + ", base :" + server.BasePort + ", http :" + server.HttpPort
                + ", " + server.m_accounts.Count + " users, " + server.m_games.Count + " games");
            return server;
        }

        public void Stop()
        {
            lock (m_sync)
            {
                if (m_stopped)
                {
                    return;
                }
                m_stopped = true;
                foreach (TcpListener listener in m_listeners)
                {
                    listener.Stop();
                }
                foreach (Connection connection in m_connections.ToArray())
                {
                    Drop(connection);
                }
            }
        }

        public void Dispose()
        {
            Stop();
        }

        /// <summary>
        /// The account of that name (any case), or null.
        /// </summary>
        public Account FindAccount(string name)
        {
            lock (m_sync)
            {
                return m_accounts.Find((account) => string.Equals(account.Name, name, StringComparison.OrdinalIgnoreCase));
            }
        }

        /// <summary>
        /// Changes the money and sends NOTIFY_MONEY_CHANGED to the user's base connections; a
        /// change that would leave less than 0 is refused.
        /// </summary>
        public bool AddMoney(Account account, int delta)
        {
            lock (m_sync)
            {
                long money = (long)account.Money + delta;
                if (money < 0 || money > int.MaxValue)
                {
                    return false;
                }
                account.Money = (int)money;
                foreach (Connection connection in m_connections)
                {
                    if (connection.IsBase && connection.Account == account)
                    {
                        connection.Send(new Command((byte)BaseToUserCommandType.NOTIFY_MONEY_CHANGED, account.Money));
                    }
                }
                return true;
            }
        }

        internal static void Say(string text)
        {
            Action<string> log = Log;
            if (log != null)
            {
                log(text);
            }
        }

        void Load()
        {
            foreach (string[] row in DataFiles.Read("users.txt"))
            {
                m_accounts.Add(new Account { Id = (uint)m_accounts.Count + 1, Name = row[0], Password = row[1], Money = int.Parse(row[2]), Group = row.Length > 3 ? row[3] : string.Empty });
            }
            Dictionary<string, Type> handlers = new Dictionary<string, Type>();
            foreach (Type type in typeof(StandIn).Assembly.GetTypes())
            {
                GameAttribute game = type.GetCustomAttribute<GameAttribute>();
                if (game != null && typeof(IGameHandler).IsAssignableFrom(type))
                {
                    handlers[game.GameName] = type;
                }
            }
            foreach (string[] row in DataFiles.Read("games.txt"))
            {
                GameDef game = new GameDef { Name = row[0], Scene = row[1], File = row[2], Id = uint.Parse(row[3]), Open = row[4] == "1", Hidden = row[5] == "1" };
                game.Categories = row[6].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string entry in row[7].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] part = entry.Split(':');
                    Theme theme = new Theme(this, game, part[0], game.Id * 10000 + (uint)game.Themes.Count + 1, uint.Parse(part[1]));
                    Type handler;
                    if (handlers.TryGetValue(game.Name, out handler))
                    {
                        theme.Handler = (IGameHandler)Activator.CreateInstance(handler, theme);
                    }
                    game.Themes.Add(theme);
                }
                m_games.Add(game);
            }
            foreach (string[] row in DataFiles.Read("news.txt"))
            {
                m_news.Add(string.Join(",", row));
            }
        }

        int Listen(int port, Action<TcpClient> serve)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            m_listeners.Add(listener);
            Thread thread = new Thread(() =>
            {
                try
                {
                    while (!m_stopped)
                    {
                        TcpClient client = listener.AcceptTcpClient();
                        Thread worker = new Thread(() => serve(client));
                        worker.IsBackground = true;
                        worker.Start();
                    }
                }
                catch (SocketException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
            });
            thread.IsBackground = true;
            thread.Start();
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        /// <summary>
        /// Drives the handlers of themes with seats, ends silent connections and late transfers,
        /// and broadcasts jackpots that bets have raised.
        /// </summary>
        void TickLoop()
        {
            Stopwatch clock = Stopwatch.StartNew();
            double last = 0, lastJackpot = 0;
            while (!m_stopped)
            {
                Thread.Sleep(100);
                lock (m_sync)
                {
                    if (m_stopped)
                    {
                        return;
                    }
                    double now = clock.Elapsed.TotalSeconds;
                    foreach (GameDef game in m_games)
                    {
                        foreach (Theme theme in game.Themes)
                        {
                            if (theme.Handler != null && theme.Seats.Count > 0)
                            {
                                Guard(() => theme.Handler.OnTick((float)(now - last)), theme.Name + " tick");
                            }
                        }
                    }
                    last = now;
                    CheckTimeouts();
                    if (now - lastJackpot >= 5)
                    {
                        lastJackpot = now;
                        BroadcastJackpots();
                    }
                }
            }
        }

        static void Guard(Action action, string what)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Say(what + " failed: " + e);
            }
        }
    }
}
