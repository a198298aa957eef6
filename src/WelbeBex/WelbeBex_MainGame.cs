using System.Collections.Generic;
using Bralefen.Common;
using UnityEngine;
using Utility;
using WelbeBex.Data;
using WelbeBex.Event;
using WelbeBex.FSM;
using WelbeBex.Network;

namespace WelbeBex
{
    /// <summary>
    /// The game's entry. It makes the FSM and runs it every frame, reads each server command into
    /// the IGameData that the FSM's states take, and writes the game's requests. Started from the
    /// lobby it plays online: WelbeBex_Client registers with ClientNetwork, which joins a theme of
    /// the game. Started on its own it plays in local mode: LocalServer answers through iG_cmdSender
    /// and supplies fish. Commands are handled in Update, one frame after they arrive, as a network
    /// would deliver them.
    /// </summary>
    public class WelbeBex_MainGame : SingletonMono<WelbeBex_MainGame>
    {
        private WelbeBex_FSM m_FSM;
        private LocalServer m_LocalServer;
        private Queue<Command> m_Commands = new Queue<Command>();
        private bool m_HandleGamePackets;
        private bool m_Stopped;

        void Start()
        {
            WelbeBexGlobal.CAMERA_REVERSE = false;
            m_FSM = new WelbeBex_FSM();
            m_FSM.Initialize();

            iG_cmdSender sender = iG_cmdSender.Instance;
            sender.isLocalMode = !WelbeBex_Client.Instance.IsOnline;
            sender.onClientCommand = OnCommand;
            if (sender.isLocalMode)
            {
                m_LocalServer = new LocalServer();
                sender.onServerCommand = m_LocalServer.Receive;
                m_LocalServer.Connect();
                StartCoroutine(m_LocalServer.SupplyFishes());
            }
            else
            {
                sender.onServerCommand = null;
                WelbeBex_Client.Instance.Regist();
            }
        }

        void Update()
        {
            if (m_Stopped || m_FSM == null)
                return;

            while (m_Commands.Count > 0 && !m_Stopped)
                Dispatch(m_Commands.Dequeue());

            if (!m_Stopped)
                m_FSM.Update(Time.deltaTime);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            iG_cmdSender sender = iG_cmdSender.Instance;
            if (sender.onClientCommand == (System.Action<Command>)OnCommand)
            {
                sender.onClientCommand = null;
                sender.onServerCommand = null;
            }
            if (!sender.isLocalMode)
                WelbeBex_Client.Instance.Leave();
            if (m_FSM != null)
                m_FSM.Release();
            m_FSM = null;
            WelbeBex_EventSystem.Instance.Release();
        }

        /// <summary>
        /// A command from the server, kept for the next Update.
        /// </summary>
        public void OnCommand(Command cmd)
        {
            m_Commands.Enqueue(cmd);
        }

        /// <summary>
        /// While off, only the lobby join gets through; the join state turns it on, leaving turns
        /// it off.
        /// </summary>
        public void HandleGamePackets(bool isOn)
        {
            m_HandleGamePackets = isOn;
        }

        /// <summary>
        /// Stops the game where it is: no more commands or updates, no more supply fish.
        /// </summary>
        public void StopGame()
        {
            m_Stopped = true;
            StopAllCoroutines();
        }

        /// <summary>
        /// Every server command starts with a status, 0 for OK; the payload follows.
        /// </summary>
        private void Dispatch(Command cmd)
        {
            ENUM_S2C_PROTOCOL protocol = (ENUM_S2C_PROTOCOL)cmd.type;
            if (!m_HandleGamePackets && protocol != ENUM_S2C_PROTOCOL.WELBEBEX_S2C_JOIN_LOBBY_COMPLETE)
                return;

            int status = cmd.ReadInt32();
            if (status != 0)
            {
                Utility.Debug.Log("MainGame - " + protocol + " failed: " + status, Utility.Debug.ENUM_LOG_MODE.WARNING);
                // A room that refused the seat (full, or a wrong password) offers the rooms again.
                if (protocol == ENUM_S2C_PROTOCOL.WELBEBEX_S2C_GAME_INFO_ACK && m_FSM.CurrentStateID == ENUM_GAME_STATE.JOIN
                    && SingletonMono<WelbeBex_GameData>.Instance.ThemeData.m_cRoomMatch > 0)
                    WelbeBex.UI.WelbeBex_UISystem.Instance.ToggleRoomMatch(true).ChooseRoom();
                return;
            }

            IGameData data = null;
            switch (protocol)
            {
                case ENUM_S2C_PROTOCOL.WELBEBEX_S2C_JOIN_LOBBY_COMPLETE:
                    data = cmd.ReadObject<ThemeSetting>();
                    break;
                case ENUM_S2C_PROTOCOL.WELBEBEX_S2C_ROOM_LIST_ACK:
                    data = new BroadcastData<RoomData>(cmd.ReadObject<List<RoomData>>());
                    break;
                case ENUM_S2C_PROTOCOL.WELBEBEX_S2C_GAME_INFO_ACK:
                    data = cmd.ReadObject<GameInfo>();
                    break;
                case ENUM_S2C_PROTOCOL.WELBEBEX_S2C_PLAYER_UPDATE:
                    data = new BroadcastData<PlayerInfo>(cmd.ReadObject<List<PlayerInfo>>());
                    break;
                case ENUM_S2C_PROTOCOL.WELBEBEX_S2C_SCRIPT_UPDATE:
                    data = new BroadcastData<MainScriptInfo>(cmd.ReadObject<List<MainScriptInfo>>());
                    break;
                case ENUM_S2C_PROTOCOL.WELBEBEX_S2C_BULLET_UPDATE:
                    data = new BroadcastData<BulletInfo>(cmd.ReadObject<List<BulletInfo>>());
                    break;
                case ENUM_S2C_PROTOCOL.WELBEBEX_S2C_BLAST_UPDATE:
                    data = new BroadcastData<BlastResultInfo>(cmd.ReadObject<List<BlastResultInfo>>());
                    break;
                case ENUM_S2C_PROTOCOL.WELBEBEX_S2C_SUPPLY_FISH:
                    data = cmd.ReadObject<SupplyFishInfo>();
                    break;
                case ENUM_S2C_PROTOCOL.WELBEBEX_S2C_BLAST_ACK:
                    data = cmd.ReadObject<BlastResultInfo>();
                    break;
                case ENUM_S2C_PROTOCOL.WELBEBEX_S2C_LEAVE_ROOM_ACK:
                    m_FSM.SetState(ENUM_GAME_STATE.LEAVEROOM);
                    return;
                case ENUM_S2C_PROTOCOL.WELBEBEX_S2C_FORCE_LEAVE_GAME:
                    WelbeBex_Client.Instance.Leave();
                    WelbeBex_Client.Instance.OnReturnSelectGame();
                    return;
                default:
                    return;
            }
            m_FSM.OnCmdReceived(protocol, data);
        }

        private void Send(Command cmd)
        {
            iG_cmdSender.Instance.SendToServerCommand(cmd);
        }

        /// <summary>
        /// Asks for the game: a room and its password, or -1 and -1 for any.
        /// </summary>
        public void Send_game_info(int roomID, int password)
        {
            Command cmd = new Command((byte)ENUM_C2S_PROTOCOL.WELBEBEX_C2S_GAME_INFO_REQ);
            cmd.WriteInt32(roomID);
            cmd.WriteInt32(password);
            Send(cmd);
        }

        public void Send_room_list_req()
        {
            Send(new Command((byte)ENUM_C2S_PROTOCOL.WELBEBEX_C2S_ROOM_LIST_REQ));
        }

        public void Send_leave_room_req()
        {
            Send(new Command((byte)ENUM_C2S_PROTOCOL.WELBEBEX_C2S_LEAVE_ROOM_REQ));
        }

        /// <summary>
        /// A shot: its code (seat, cannon, bullet, serial), the bet, the touched point and the
        /// locked fish (-1 for none).
        /// </summary>
        public void Send_shoot_req(int bet, ENUM_CANNON_TYPE cannonType, ENUM_BULLET_TYPE bulletType, int bulletCode, Vector2 position, int focusFish)
        {
            ShootReq req = new ShootReq();
            req.m_BulletCode = bulletCode;
            req.m_Bet = bet;
            req.m_tapX = (short)position.x;
            req.m_tapY = (short)position.y;
            req.m_FishSID = (short)focusFish;
            Command cmd = new Command((byte)ENUM_C2S_PROTOCOL.WELBEBEX_C2S_SHOOT_REQ);
            cmd.WriteObject(req);
            Send(cmd);
        }

        /// <summary>
        /// A bullet's hit: the fish it caught and its direction.
        /// </summary>
        public void Send_blast_req(ENUM_CANNON_TYPE cannonType, ENUM_BULLET_TYPE bulletType, int bulletCode, short[] fishes, float x, float y)
        {
            BlastReq req = new BlastReq();
            req.m_BulletCode = bulletCode;
            req.m_vecFishSID = new List<short>(fishes);
            req.m_BulletX = x;
            req.m_BulletY = y;
            Command cmd = new Command((byte)ENUM_C2S_PROTOCOL.WELBEBEX_C2S_BLAST_REQ);
            cmd.WriteObject(req);
            Send(cmd);
        }
    }
}
