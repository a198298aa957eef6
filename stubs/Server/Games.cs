// Part of the stand-in for the game's servers: the games' side of the base. Each theme has one
// handler that gets its seats' joins, leaves and game commands; a game adds its handler as a
// class marked [Game("game name")] that implements IGameHandler, with a constructor taking the Theme.
using System;
using System.Collections.Generic;
using Bralefen;
using Bralefen.Common;
using Bralefen.User.Transceiver;

namespace Server
{
    /// <summary>
    /// The server side of one game in one theme. Every call comes under the stand-in's lock.
    /// </summary>
    public interface IGameHandler
    {
        /// <summary>After the join was permitted; the seat is already in theme.Seats.</summary>
        void OnJoin(Seat seat) { }

        /// <summary>Before the seat leaves (asked, or its connection closed).</summary>
        void OnLeave(Seat seat) { }

        /// <summary>A command that the client's game client sent to this theme.</summary>
        void OnCommand(Seat seat, Command command);

        /// <summary>About ten times a second while the theme has seats.</summary>
        void OnTick(float seconds) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class GameAttribute : Attribute
    {
        public GameAttribute(string gameName)
        {
            GameName = gameName;
        }

        public string GameName { get; private set; }
    }

    /// <summary>
    /// A joinable theme of a game: its seats and its handler (null when the game has none yet).
    /// </summary>
    public sealed class Theme
    {
        internal Theme(StandIn server, GameDef game, string name, uint id, uint maxPlayers)
        {
            Server = server;
            Game = game;
            Name = name;
            Id = id;
            MaxPlayers = maxPlayers;
            string rest = name.StartsWith(game.Name + "_") ? name.Substring(game.Name.Length + 1) : name;
            Title = rest.Replace('_', ' ');
        }

        public StandIn Server { get; private set; }
        public GameDef Game { get; private set; }
        public string Name { get; private set; }
        public uint Id { get; private set; }
        public string Title { get; private set; }
        public uint MaxPlayers { get; private set; }
        public readonly List<Seat> Seats = new List<Seat>();
        public IGameHandler Handler { get; internal set; }

        internal int FreeNumber()
        {
            for (int i = 0; ; i++)
            {
                if (!Seats.Exists((seat) => seat.Number == i))
                {
                    return i;
                }
            }
        }
    }

    /// <summary>
    /// One user's place in a theme: its number there (0 first) and the game index that its
    /// connection knows the theme by.
    /// </summary>
    public sealed class Seat
    {
        internal Seat(Theme theme, Connection connection, uint gameIndex)
        {
            Theme = theme;
            Connection = connection;
            GameIndex = gameIndex;
            Number = theme.FreeNumber();
        }

        public Theme Theme { get; private set; }
        public Account Account { get { return Connection.Account; } }
        public int Number { get; private set; }
        public uint GameIndex { get; private set; }
        internal Connection Connection { get; private set; }

        /// <summary>
        /// Sends a game command to this seat's client (REDIRECT_FROM_GAME).
        /// </summary>
        public void Send(Command command)
        {
            Connection.Send(RedirectCommand.OutputRedirectCommand((byte)BaseToUserCommandType.REDIRECT_FROM_GAME, GameIndex, command));
        }

        /// <summary>
        /// Changes the user's money and tells its clients; refused (false) when it would go below 0.
        /// </summary>
        public bool AddMoney(int delta)
        {
            return Theme.Server.AddMoney(Account, delta);
        }
    }
}
