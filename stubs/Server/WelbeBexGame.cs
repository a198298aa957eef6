// Part of the stand-in for the game's servers: the WelbeBex fish game (IG_WelbeBex), with the game's
// own protocol classes and its LocalServer's message layout (status Int32, then the payload). A theme
// whose name holds "_Room" is a room-match theme: rooms with codes. The other themes are one room.
// A room plays the level scripts of src/Resources/WelbeBex/Scripts in turn, a boss level after each
// ordinary one, with a PASS script between, and supplies fish. Each hit fish dies; a bonus fish
// killed by a paid shot starts its bonus for the seat, and the bonus's shots are then taken.
using System;
using System.Collections.Generic;
using System.IO;
using Bralefen.Common;
using WelbeBex;
using WelbeBex.Data;
using WelbeBex.Network;
using WelbeBex.PathScript;

namespace Server
{
    [Game("IG_WelbeBex")]
    public sealed class WelbeBexGame : IGameHandler
    {
        /// <summary>Seconds a level lasts; 0 plays each script to its end.</summary>
        public static float LevelSeconds = 0f;

        const float PASS_SECONDS = 4f, SUPPLY_SECONDS = 10f, AI_PATH_SECONDS = 20f, BONUS_SECONDS = 120f;
        const int ROOMS = 20, SEATS = 4, BOMB_BURSTS = 3, FROZEN_KILLS = 8, FROZEN_ODDS = 60, FLAME_TIME = 15000, FLAME_ADD_TIME = 2000, BONUS_ODDS = 20;
        static readonly string[] LEVELS = { "M101", "MBKL01", "M101", "MBKT01", "M101", "MBKJ01" };
        static readonly int[] SCENES = { 0, 1, 0, 3, 0, 2 };
        static readonly List<int> BETS = new List<int> { 10, 20, 50, 100, 200, 300, 400, 500, 1000 };
        static readonly List<int> SMALL_MIN = new List<int> { 2, 3, 4, 5, 6, 7, 8, 9, 10, 12, 15, 18, 20, 10, 10, 10, 20, 30, 100, 100, 100, 100, 100, 100, 0, 0, 0, 0, 0, 0, 0 };
        static readonly List<int> SMALL_MAX = new List<int> { 2, 3, 4, 5, 6, 7, 8, 9, 10, 12, 15, 18, 20, 30, 30, 30, 60, 100, 100, 500, 500, 500, 500, 500, 0, 0, 0, 0, 0, 0, 0 };
        static readonly Dictionary<string, List<PathData>> s_scripts = new Dictionary<string, List<PathData>>();

        sealed class Room
        {
            public int Id, Password, Level;
            public readonly Player[] Players = new Player[SEATS];
            public double Start, SupplyAt;
            public bool Passing;
            public short NextSupply = 8000;
            public readonly HashSet<short> Dead = new HashSet<short>();
            public readonly Dictionary<short, int> Supplied = new Dictionary<short, int>();
            public string Script { get { return LEVELS[Level % LEVELS.Length]; } }
            public int Scene { get { return SCENES[Level % SCENES.Length]; } }
        }

        sealed class Player
        {
            public Seat Seat;
            public Room Room;
            public int Id;
            public readonly Dictionary<int, int> Shots = new Dictionary<int, int>();
            // The running bonus: its state, bet, shots left, odds (flame: so far; frozen: still to
            // share out) and when it lapses.
            public ENUM_BONUS_STATE Bonus;
            public int BonusBet, BonusLeft, BonusOdds;
            public double BonusUntil;
        }

        readonly Theme m_theme;
        readonly bool m_roomMatch;
        readonly Dictionary<int, Room> m_rooms = new Dictionary<int, Room>();
        readonly Dictionary<Seat, Player> m_players = new Dictionary<Seat, Player>();
        readonly Random m_random = new Random();
        double m_now;

        public WelbeBexGame(Theme theme)
        {
            m_theme = theme;
            m_roomMatch = theme.Name.Contains("_Room");
        }

        public void OnJoin(Seat seat)
        {
            m_players[seat] = new Player { Seat = seat };
            ThemeSetting setting = new ThemeSetting();
            setting.m_iRatio = 1;
            setting.m_iMaxGate = 300000;
            setting.m_cRoomMatch = (sbyte)(m_roomMatch ? 1 : 0);
            setting.m_vecBetTable = BETS;
            setting.m_vecFishOddsTableSmallMin = setting.m_vecFishOddsTableBigMin = SMALL_MIN;
            setting.m_vecFishOddsTableSmallMax = setting.m_vecFishOddsTableBigMax = SMALL_MAX;
            Reply(seat, ENUM_S2C_PROTOCOL.WELBEBEX_S2C_JOIN_LOBBY_COMPLETE, 0, setting);
        }

        public void OnLeave(Seat seat)
        {
            Player player;
            if (m_players.TryGetValue(seat, out player))
                LeaveRoom(player);
            m_players.Remove(seat);
        }

        public void OnCommand(Seat seat, Command command)
        {
            Player player;
            if (!m_players.TryGetValue(seat, out player))
                return;
            switch ((ENUM_C2S_PROTOCOL)command.type)
            {
                case ENUM_C2S_PROTOCOL.WELBEBEX_C2S_ROOM_LIST_REQ:
                    {
                        List<RoomData> rooms = new List<RoomData>();
                        for (int id = 1; id <= ROOMS; id++)
                            rooms.Add(new RoomData { m_ID = id, m_MaxNum = SEATS, m_Num = m_rooms.ContainsKey(id) ? Count(m_rooms[id]) : 0 });
                        Reply(seat, ENUM_S2C_PROTOCOL.WELBEBEX_S2C_ROOM_LIST_ACK, 0, rooms);
                    }
                    break;
                case ENUM_C2S_PROTOCOL.WELBEBEX_C2S_GAME_INFO_REQ:
                    EnterRoom(player, command.ReadInt32(), command.ReadInt32());
                    break;
                case ENUM_C2S_PROTOCOL.WELBEBEX_C2S_SHOOT_REQ:
                    Shoot(player, command.ReadObject<ShootReq>());
                    break;
                case ENUM_C2S_PROTOCOL.WELBEBEX_C2S_BLAST_REQ:
                    Blast(player, command.ReadObject<BlastReq>());
                    break;
                case ENUM_C2S_PROTOCOL.WELBEBEX_C2S_LEAVE_ROOM_REQ:
                    LeaveRoom(player);
                    Reply(seat, ENUM_S2C_PROTOCOL.WELBEBEX_S2C_LEAVE_ROOM_ACK, 0, null);
                    break;
                default:
                    StandIn.Say("WelbeBex command " + command.type + " not handled");
                    break;
            }
        }

        /// <summary>
        /// Outside room match the theme is one room. In room match -1 takes the first vacant room; a
        /// vacant room is taken with a new code, a room with players only with its code.
        /// Refused: 1 full, 2 wrong code, 3 already in a room.
        /// </summary>
        void EnterRoom(Player player, int roomId, int password)
        {
            int status = 0;
            Room room = null;
            if (player.Room != null)
                status = 3;
            else if (!m_roomMatch)
                room = Open(1);
            else if (roomId < 0)
            {
                for (int id = 1; id <= ROOMS && room == null; id++)
                    if (!m_rooms.ContainsKey(id))
                        room = Open(id);
                status = room == null ? 1 : 0;
            }
            else if (roomId < 1 || roomId > ROOMS)
                status = 1;
            else
            {
                room = Open(roomId);
                if (Count(room) > 0 && password != room.Password)
                    status = 2;
            }
            int seat = status == 0 ? Array.IndexOf(room.Players, null) : -1;
            if (status == 0 && seat < 0)
                status = 1;
            if (status != 0)
            {
                if (room != null && Count(room) == 0)
                    m_rooms.Remove(room.Id);
                Reply(player.Seat, ENUM_S2C_PROTOCOL.WELBEBEX_S2C_GAME_INFO_ACK, status, null);
                return;
            }
            player.Room = room;
            player.Id = seat;
            room.Players[seat] = player;
            GameInfo info = new GameInfo();
            info.m_iRoomID = room.Id;
            info.m_iPlayerID = (sbyte)seat;
            info.m_iPlayerMax = SEATS;
            info.m_iGamePassword = room.Password;
            info.m_vecMainScript = new List<MainScriptInfo> { room.Passing ? Script("PASS", 0, room.Scene) : Script(room.Script, (int)((m_now - room.Start) * 1000), room.Scene) };
            info.m_vecPlayerInfo = Players(room);
            info.m_vecDeathFishSID = new List<short>(room.Dead);
            Reply(player.Seat, ENUM_S2C_PROTOCOL.WELBEBEX_S2C_GAME_INFO_ACK, 0, info);
            Broadcast(room, ENUM_S2C_PROTOCOL.WELBEBEX_S2C_PLAYER_UPDATE, info.m_vecPlayerInfo, player);
            StandIn.Say(player.Seat.Account.Name + " sits at " + seat + " of " + m_theme.Name + " room " + room.Id);
        }

        Room Open(int id)
        {
            Room room;
            if (!m_rooms.TryGetValue(id, out room))
            {
                room = new Room { Id = id, Password = m_roomMatch ? m_random.Next(10000) : 0, Start = m_now, SupplyAt = m_now + SUPPLY_SECONDS };
                m_rooms[id] = room;
            }
            return room;
        }

        void LeaveRoom(Player player)
        {
            Room room = player.Room;
            if (room == null)
                return;
            EndBonus(player);
            room.Players[player.Id] = null;
            player.Room = null;
            player.Shots.Clear();
            if (Count(room) == 0)
                m_rooms.Remove(room.Id);
            else
                Broadcast(room, ENUM_S2C_PROTOCOL.WELBEBEX_S2C_PLAYER_UPDATE, Players(room), null);
        }

        /// <summary>
        /// A paid shot (fast or targeted cannon) costs its bet, which must be one of the table's;
        /// torpedo and flame shots are free during their bonus. The room sees each shot, and the
        /// seats' credits after a paid one.
        /// </summary>
        void Shoot(Player player, ShootReq shot)
        {
            int[] code = BulletHelper.Decode(shot.m_BulletCode);
            if (player.Room == null || code[0] != player.Id)
                return;
            ENUM_CANNON_TYPE cannon = (ENUM_CANNON_TYPE)code[2];
            if (cannon <= ENUM_CANNON_TYPE.CANNON_TARGETED)
            {
                if (!BETS.Contains(shot.m_Bet) || !player.Seat.AddMoney(-shot.m_Bet))
                {
                    Reply(player.Seat, ENUM_S2C_PROTOCOL.WELBEBEX_S2C_CHARGE_FAILED, 1, null);
                    return;
                }
                m_theme.Server.Jackpots.Contribute(m_theme.Id, shot.m_Bet);
                player.Shots[shot.m_BulletCode] = shot.m_Bet;
                if (player.Bonus == ENUM_BONUS_STATE.BONUS_FLAME)
                    EndBonus(player);
            }
            else if (BonusOf(cannon) != player.Bonus || player.Bonus == ENUM_BONUS_STATE.NONE)
                return;
            BulletInfo bullet = new BulletInfo { m_BulletCode = shot.m_BulletCode, m_Bet = shot.m_Bet, m_tapX = shot.m_tapX, m_tapY = shot.m_tapY, m_FishSID = shot.m_FishSID };
            Broadcast(player.Room, ENUM_S2C_PROTOCOL.WELBEBEX_S2C_BULLET_UPDATE, new List<BulletInfo> { bullet }, player);
            if (cannon <= ENUM_CANNON_TYPE.CANNON_TARGETED)
                Broadcast(player.Room, ENUM_S2C_PROTOCOL.WELBEBEX_S2C_PLAYER_UPDATE, Players(player.Room), player);
        }

        /// <summary>
        /// Every fish the bullet hit dies and pays bet times its odds. A paid bullet must have been
        /// shot; a bonus bullet needs its bonus running. A bonus fish falls only to a paid bullet of
        /// a seat without a bonus, and alone: its blast starts the bonus. A payout goes to the
        /// room's list of seats.
        /// </summary>
        void Blast(Player player, BlastReq request)
        {
            int[] code = BulletHelper.Decode(request.m_BulletCode);
            Room room = player.Room;
            if (room == null || code[0] != player.Id)
                return;
            int money = player.Seat.Account.Money;
            BlastResultInfo result = new BlastResultInfo { m_BulletCode = request.m_BulletCode, m_BulletX = request.m_BulletX, m_BulletY = request.m_BulletY };
            ENUM_CANNON_TYPE cannon = (ENUM_CANNON_TYPE)code[2];
            bool paid = cannon <= ENUM_CANNON_TYPE.CANNON_TARGETED;
            int bet = 0;
            bool valid = paid ? player.Shots.TryGetValue(request.m_BulletCode, out bet)
                : player.Bonus != ENUM_BONUS_STATE.NONE && BonusOf(cannon) == player.Bonus && m_now < player.BonusUntil;
            player.Shots.Remove(request.m_BulletCode);
            if (!paid && valid)
                bet = player.BonusBet;

            List<short> hit = new List<short>();
            short bonusFish = -1;
            for (int i = 0; valid && !room.Passing && i < request.m_vecFishSID.Count; i++)
            {
                short sid = request.m_vecFishSID[i];
                int kind = Kind(room, sid);
                if (kind < 0 || room.Dead.Contains(sid) || hit.Contains(sid))
                    continue;
                if (!IsBonusKind(kind))
                    hit.Add(sid);
                else if (paid && player.Bonus == ENUM_BONUS_STATE.NONE && bonusFish < 0)
                    bonusFish = sid;
            }
            if (bonusFish >= 0)
                hit = new List<short> { bonusFish };
            if (cannon == ENUM_CANNON_TYPE.CANNON_FROZEN && hit.Count > FROZEN_KILLS)
                hit.RemoveRange(FROZEN_KILLS, hit.Count - FROZEN_KILLS);

            int odds = 0;
            foreach (short sid in hit)
            {
                int fishOdds = cannon == ENUM_CANNON_TYPE.CANNON_FROZEN ? player.BonusOdds / hit.Count + (result.m_DieResultList.Count == 0 ? player.BonusOdds % hit.Count : 0) : Odds(Kind(room, sid));
                room.Dead.Add(sid);
                odds += fishOdds;
                result.m_DieResultList.Add(new DieResult { m_FishSID = sid, m_FishNowOdds = (short)fishOdds });
            }
            if (bonusFish >= 0)
                StartBonus(player, Kind(room, bonusFish), bet, odds, result);
            else if (valid && !paid)
                Progress(player, hit, odds, result);
            result.m_Bet = bet;
            if (odds > 0)
                player.Seat.AddMoney(bet * odds);
            Reply(player.Seat, ENUM_S2C_PROTOCOL.WELBEBEX_S2C_BLAST_ACK, 0, result);
            Broadcast(room, ENUM_S2C_PROTOCOL.WELBEBEX_S2C_BLAST_UPDATE, new List<BlastResultInfo> { result }, player);
            if (player.Seat.Account.Money != money)
                Broadcast(room, ENUM_S2C_PROTOCOL.WELBEBEX_S2C_PLAYER_UPDATE, Players(room), player);
        }

        void StartBonus(Player player, int kind, int bet, int odds, BlastResultInfo result)
        {
            player.BonusBet = bet;
            player.BonusUntil = m_now + BONUS_SECONDS;
            player.BonusOdds = 0;
            if (FishBase.FishType((FishBase.enumFishKind)kind) == FishBase.ENUM_FISH_TYPE.FROZEN)
            {
                player.Bonus = ENUM_BONUS_STATE.BONUS_FROZEN_SCENE;
                player.BonusOdds = FROZEN_ODDS;
                result.m_RushTime = FROZEN_KILLS;
                result.m_RushOdds = (short)(odds + FROZEN_ODDS);
            }
            else if (kind == (int)FishBase.enumFishKind.FISH_BONUS_BOMB_CRAB)
            {
                player.Bonus = ENUM_BONUS_STATE.BONUS_BOMB_CRAB;
                player.BonusLeft = BOMB_BURSTS;
            }
            else if (kind == (int)FishBase.enumFishKind.FISH_BONUS_ELECTRO_JELLYFISH)
            {
                player.Bonus = ENUM_BONUS_STATE.BONUS_ELECTROJELLYFISH;
                player.BonusLeft = 1;
            }
            else if (kind == (int)FishBase.enumFishKind.FISH_BONUS_TORPEDO_CRAB)
            {
                player.Bonus = ENUM_BONUS_STATE.BONUS_TORPEDO;
                player.BonusLeft = WelbeBex_TorpedoBonusController.TORPEDO_COUNT;
            }
            else
            {
                player.Bonus = ENUM_BONUS_STATE.BONUS_FLAME;
                player.BonusOdds = odds;
                result.m_RushTime = FLAME_TIME;
                result.m_RushOdds = (short)odds;
            }
            result.m_PlayerState = (sbyte)player.Bonus;
        }

        /// <summary>
        /// A bonus shot's reply: the bomb keeps its state while bursts are left, the flame tells
        /// its odds so far and the time its big fish won; frozen and electric end with their shot.
        /// </summary>
        void Progress(Player player, List<short> hit, int odds, BlastResultInfo result)
        {
            player.BonusLeft--;
            result.m_PlayerState = (sbyte)player.Bonus;
            if (player.Bonus == ENUM_BONUS_STATE.BONUS_FLAME)
            {
                player.BonusOdds += odds;
                foreach (short sid in hit)
                    if (Kind(player.Room, sid) >= (int)FishBase.enumFishKind.FISH_GIANT_NEMO)
                        result.m_RushTime += FLAME_ADD_TIME;
                result.m_RushOdds = (short)player.BonusOdds;
                return;
            }
            if (player.Bonus == ENUM_BONUS_STATE.BONUS_FROZEN_SCENE)
            {
                if (hit.Count == 0)
                    player.Seat.AddMoney(player.BonusBet * player.BonusOdds);
                player.BonusOdds = 0;
            }
            if (player.BonusLeft <= 0)
            {
                player.Bonus = ENUM_BONUS_STATE.NONE;
                result.m_PlayerState = 0;
            }
        }

        /// <summary>
        /// A bonus cut short (the level ends, the seat leaves) still pays a frozen bonus's share.
        /// </summary>
        void EndBonus(Player player)
        {
            if (player.Bonus == ENUM_BONUS_STATE.BONUS_FROZEN_SCENE && player.BonusOdds > 0)
                player.Seat.AddMoney(player.BonusBet * player.BonusOdds);
            player.Bonus = ENUM_BONUS_STATE.NONE;
            player.BonusOdds = 0;
        }

        /// <summary>
        /// Each room's level runs to its end, the PASS script follows, then the next level; fish
        /// come on AI paths between. Bonuses lapse when they are left unplayed.
        /// </summary>
        public void OnTick(float seconds)
        {
            m_now += seconds;
            foreach (Room room in new List<Room>(m_rooms.Values))
            {
                foreach (Player player in room.Players)
                    if (player != null && player.Bonus != ENUM_BONUS_STATE.NONE && m_now >= player.BonusUntil)
                        EndBonus(player);
                if (!room.Passing && m_now - room.Start >= Length(room.Script))
                {
                    room.Passing = true;
                    room.Start = m_now;
                    foreach (Player player in room.Players)
                        if (player != null)
                            EndBonus(player);
                    Broadcast(room, ENUM_S2C_PROTOCOL.WELBEBEX_S2C_SCRIPT_UPDATE, new List<MainScriptInfo> {
                        Script("PASS", 0, room.Scene), Script("NEXT_" + LEVELS[(room.Level + 1) % LEVELS.Length], 0, SCENES[(room.Level + 1) % SCENES.Length]) }, null);
                }
                else if (room.Passing && m_now - room.Start >= PASS_SECONDS)
                {
                    room.Passing = false;
                    room.Level++;
                    room.Start = m_now;
                    room.SupplyAt = m_now + SUPPLY_SECONDS;
                    room.Dead.Clear();
                    room.Supplied.Clear();
                    Broadcast(room, ENUM_S2C_PROTOCOL.WELBEBEX_S2C_SCRIPT_UPDATE, new List<MainScriptInfo> { Script(room.Script, 0, room.Scene) }, null);
                }
                else if (!room.Passing && m_now >= room.SupplyAt)
                {
                    room.SupplyAt = m_now + SUPPLY_SECONDS;
                    Supply(room);
                }
            }
        }

        void Supply(Room room)
        {
            int quadrant = RandomSpawner.GetRandomQuadrant();
            UnityEngine.Vector2 at = RandomSpawner.GetRandomSpawnedLocation(quadrant);
            UnityEngine.Vector2 direction = RandomSpawner.GetRandomSpawnedDirection(at);
            SupplyFishInfo fish = new SupplyFishInfo
            {
                m_FishID = (sbyte)m_random.Next(1, 13),
                m_FishSID = room.NextSupply++,
                m_StartTime = (int)((m_now - room.Start + 5) * 1000),
                m_FishCount = 1,
                m_StartX = (short)at.x,
                m_StartY = (short)at.y,
                m_StartDirX = (short)direction.x,
                m_StartDirY = (short)direction.y,
            };
            room.Supplied[fish.m_FishSID] = fish.m_FishID;
            Broadcast(room, ENUM_S2C_PROTOCOL.WELBEBEX_S2C_SUPPLY_FISH, fish, null);
        }

        /// <summary>
        /// The kind of a fish of the room's level or supply, or -1.
        /// </summary>
        int Kind(Room room, short sid)
        {
            int kind;
            if (room.Supplied.TryGetValue(sid, out kind))
                return kind;
            foreach (PathData path in Load(room.Script))
                if (sid >= path.SID && sid < path.SID + Math.Max(1, path.FishCount))
                    return path.FishKind;
            return -1;
        }

        static bool IsBonusKind(int kind)
        {
            return FishBase.FishType((FishBase.enumFishKind)kind) == FishBase.ENUM_FISH_TYPE.FROZEN
                || (kind >= (int)FishBase.enumFishKind.FISH_BONUS_BOMB_CRAB && kind <= (int)FishBase.enumFishKind.FISH_BONUS_DRILL_CRAB);
        }

        /// <summary>
        /// A kind's odds from the theme's table (a frozen fish's as its own kind's); the bonus fish
        /// have BONUS_ODDS, kinds past the table 100 for the krakens, else 10.
        /// </summary>
        int Odds(int kind)
        {
            int index = kind & 0x7F;
            if (kind >= (int)FishBase.enumFishKind.FISH_BONUS_BOMB_CRAB && kind <= (int)FishBase.enumFishKind.FISH_BONUS_DRILL_CRAB)
                return BONUS_ODDS;
            if (index < SMALL_MAX.Count && SMALL_MAX[index] > 0)
                return m_random.Next(SMALL_MIN[index], SMALL_MAX[index] + 1);
            return index >= (int)FishBase.enumFishKind.FISH_KRAKEN_TACO ? 100 : 10;
        }

        static float Length(string script)
        {
            if (LevelSeconds > 0f)
                return LevelSeconds;
            float end = 0f;
            foreach (PathData path in Load(script))
            {
                LinePath line = path as LinePath;
                float last = path.DelayTime + (Math.Max(1, path.FishCount) - 1) * path.FishIntervalTime
                    + (line != null ? line.TimeCountArray[line.TimeCountArray.Length - 1] : AI_PATH_SECONDS);
                end = Math.Max(end, last);
            }
            return end + 2f;
        }

        static List<PathData> Load(string script)
        {
            List<PathData> paths;
            if (!s_scripts.TryGetValue(script, out paths))
            {
                string file = DataFiles.Find(script + ".txt", Path.Combine("src", "Resources", "WelbeBex", "Scripts", script + ".txt"));
                paths = File.Exists(file) ? WelbeBex_PathData.Parse(File.ReadAllText(file)) : new List<PathData>();
                s_scripts[script] = paths;
            }
            return paths;
        }

        static MainScriptInfo Script(string name, int frame, int scene)
        {
            return new MainScriptInfo { m_MainScriptName = name, m_MainScriptFrame = frame, m_MainScriptSceneID = scene };
        }

        static int Count(Room room)
        {
            return Array.FindAll(room.Players, (p) => p != null).Length;
        }

        static ENUM_BONUS_STATE BonusOf(ENUM_CANNON_TYPE cannon)
        {
            switch (cannon)
            {
                case ENUM_CANNON_TYPE.CANNON_BOMB: return ENUM_BONUS_STATE.BONUS_BOMB_CRAB;
                case ENUM_CANNON_TYPE.CANNON_ELECTRIC: return ENUM_BONUS_STATE.BONUS_ELECTROJELLYFISH;
                case ENUM_CANNON_TYPE.CANNON_FROZEN: return ENUM_BONUS_STATE.BONUS_FROZEN_SCENE;
                case ENUM_CANNON_TYPE.CANNON_TORPEDO: return ENUM_BONUS_STATE.BONUS_TORPEDO;
                case ENUM_CANNON_TYPE.CANNON_FLAME: return ENUM_BONUS_STATE.BONUS_FLAME;
            }
            return ENUM_BONUS_STATE.NONE;
        }

        static List<PlayerInfo> Players(Room room)
        {
            List<PlayerInfo> players = new List<PlayerInfo>();
            foreach (Player player in room.Players)
                if (player != null)
                    players.Add(new PlayerInfo { m_PlayerID = (sbyte)player.Id, m_UserName = player.Seat.Account.Name, m_Bet = BETS[0],
                        m_Money = player.Seat.Account.Money, m_Credit = player.Seat.Account.Money });
            return players;
        }

        /// <summary>
        /// A message: its status (0 OK) and, when given, its payload.
        /// </summary>
        static void Reply(Seat seat, ENUM_S2C_PROTOCOL type, int status, object payload)
        {
            Command command = new Command((byte)type);
            command.WriteInt32(status);
            if (payload != null)
                command.WriteObject(payload);
            seat.Send(command);
        }

        static void Broadcast(Room room, ENUM_S2C_PROTOCOL type, object payload, Player except)
        {
            foreach (Player player in room.Players)
                if (player != null && player != except)
                    Reply(player.Seat, type, 0, payload);
        }
    }
}
