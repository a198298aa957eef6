// Part of the stand-in for the game's servers: the OK2 fish game (IG_OceanKing2). A theme is one
// room of the game's own OK2_LocalSever rules: seat and settings on join, the main scripts of the
// shipped path tables (src/Resources/StreamingAssets) in turn with their time, the shots, and the
// blast results worked out from the hit fish and their odds. A seat's credit is its user's money.
using System.Collections.Generic;
using System.IO;
using Bralefen.Common;

namespace Server
{
    [Game("IG_OceanKing2")]
    public sealed class Ok2Game : IGameHandler
    {
        readonly OK2_LocalSever m_room;
        readonly Dictionary<Seat, OK2_LocalSever.Seat> m_seats = new Dictionary<Seat, OK2_LocalSever.Seat>();

        public Ok2Game(Theme theme)
        {
            m_room = new OK2_LocalSever(OK2_LocalSever.LoadScripts(Table("MainGroupTable"), Table("ServerGroupTable"), Table("LineTable")), new System.Random());
        }

        static string Table(string name)
        {
            return File.ReadAllText(DataFiles.Find(name + ".xml", Path.Combine("src", "Resources", "StreamingAssets", name + ".xml")));
        }

        public void OnJoin(Seat seat)
        {
            m_seats[seat] = m_room.Join(seat.Number, seat.AddMoney, () => seat.Account.Money, seat.Send);
        }

        public void OnLeave(Seat seat)
        {
            OK2_LocalSever.Seat room;
            if (m_seats.Remove(seat, out room))
            {
                m_room.Leave(room);
            }
        }

        public void OnCommand(Seat seat, Command command)
        {
            OK2_LocalSever.Seat room;
            if (m_seats.TryGetValue(seat, out room))
            {
                m_room.OnCommand(room, command);
            }
        }

        public void OnTick(float seconds)
        {
            m_room.Tick(seconds);
        }
    }
}
