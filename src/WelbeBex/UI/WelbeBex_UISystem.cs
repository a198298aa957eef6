using System.Collections.Generic;
using UnityEngine;
using WelbeBex.Data;

namespace WelbeBex.UI
{
    /// <summary>
    /// The game's UI under "UI/Canvas": the four seats' panels ("Players/0" to "Players/3"), the
    /// game menu ("gameMenu"), the flame bonus menu ("flameMenu") and the room choice ("roomMatch").
    /// </summary>
    public class WelbeBex_UISystem : GameSystemBase
    {
        private const int MAX_PLAYER_COUNT = 4;
        private const string CANVAS = "UI/Canvas";

        private static WelbeBex_UISystem _instance = null;

        private UIPlayerInfo[] m_Players;
        private UIGameMenu m_GameMenu;
        private FlameMenu m_FlameMenu;
        private RoomMatch m_RoomMatch;
        private WelbeBex_LocalUser m_LocalUser;

        public WelbeBex_UISystem()
        {
            _instance = this;
        }

        public static WelbeBex_UISystem Instance
        {
            get { return _instance; }
        }

        public override void Initialize()
        {
            Transform canvas = GameObject.Find(CANVAS).transform;
            m_Players = new UIPlayerInfo[MAX_PLAYER_COUNT];
            for (int i = 0; i < MAX_PLAYER_COUNT; i++)
                m_Players[i] = new UIPlayerInfo(i, canvas.Find("Players/" + i));
            m_GameMenu = canvas.Find("gameMenu").GetComponent<UIGameMenu>();
            m_FlameMenu = canvas.Find("flameMenu").GetComponent<FlameMenu>();
            m_RoomMatch = canvas.Find("roomMatch").GetComponent<RoomMatch>();
        }

        public override void Release()
        {
            m_LocalUser = null;
            if (_instance == this)
                _instance = null;
        }

        public override void Update(float deltaTime)
        {
        }

        /// <summary>
        /// Every seat back to waiting, and the menu back to its start.
        /// </summary>
        public void Cleanup()
        {
            for (int i = 0; i < m_Players.Length; i++)
                m_Players[i].Cleanup();
            m_GameMenu.Cleanup();
        }

        public void SetLocalPlayer(WelbeBex_LocalUser user)
        {
            m_LocalUser = user;
        }

        public UIPlayerInfo GetUIPlayer(int id)
        {
            return (id >= 0 && id < m_Players.Length) ? m_Players[id] : null;
        }

        public FlameMenu GetFlameMenu()
        {
            return m_FlameMenu;
        }

        /// <summary>
        /// A seat taken: its panel slides in, with the local player's background on the local seat.
        /// </summary>
        public void ActiveUIPlayer(int id)
        {
            UIPlayerInfo player = GetUIPlayer(id);
            if (player == null)
                return;
            if (!player.isShow)
                player.Show(true);
            player.ToggleWait(false);
            player.ToggleBet(true);
            int frame = (m_LocalUser != null && m_LocalUser.ID == id) ? 0 : 1;
            player.SetBackground(Utility.SingletonMono<WelbeBex_AnimationDatabase>.Instance.GetAnimationClip("uiplayer", "local").Sprites[frame]);
        }

        /// <summary>
        /// A seat left: its notices end and it waits for a player again.
        /// </summary>
        public void InactiveUIPlayer(int id)
        {
            UIPlayerInfo player = GetUIPlayer(id);
            if (player == null)
                return;
            player.CleanupNotifications();
            if (player.isShow)
                player.Show(false);
            player.ToggleBet(false);
            player.ToggleWait(true);
        }

        public void SetUIPlayer_UserName(int id, string name)
        {
            UIPlayerInfo player = GetUIPlayer(id);
            if (player != null)
                player.SetUserName(name);
        }

        public void SetUIPlayer_Credit(int id, int credit)
        {
            UIPlayerInfo player = GetUIPlayer(id);
            if (player != null)
                player.SetCredit(credit);
        }

        public void SetUIPlayer_Bet(int id, int bet)
        {
            UIPlayerInfo player = GetUIPlayer(id);
            if (player != null)
                player.SetBet(bet);
        }

        /// <summary>
        /// Other seats' names, credits and bets from the server's player list; the local credit and
        /// bet are the local user's own.
        /// </summary>
        public void Cmd_SyncPlayers(List<PlayerInfo> players)
        {
            for (int i = 0; i < players.Count; i++)
            {
                int id = players[i].m_PlayerID;
                if (GetUIPlayer(id) == null)
                    continue;
                SetUIPlayer_UserName(id, players[i].m_UserName);
                if (players[i].m_Bet > 0 && (m_LocalUser == null || m_LocalUser.ID != id))
                    SetUIPlayer_Bet(id, players[i].m_Bet);
                if (m_LocalUser == null || m_LocalUser.ID != id)
                    SetUIPlayer_Credit(id, players[i].m_Credit);
            }
        }

        /// <summary>
        /// A room-match room's number and password, shown in the waiting seats.
        /// </summary>
        public void ShowPassword(string room, string password)
        {
            for (int i = 0; i < m_Players.Length; i++)
                m_Players[i].SetPassword(room, password);
        }

        public void ClosePassword()
        {
            for (int i = 0; i < m_Players.Length; i++)
                m_Players[i].ClosePassword();
        }

        public void ToggleGameMenu(bool isOn)
        {
            m_GameMenu.gameObject.SetActive(isOn);
        }

        public RoomMatch ToggleRoomMatch(bool isOn)
        {
            m_RoomMatch.gameObject.SetActive(isOn);
            return m_RoomMatch;
        }

        public void LockHomeBtn()
        {
            m_GameMenu.ToggleHomeBtn(false);
        }

        public void UnlockHomeBtn()
        {
            m_GameMenu.ToggleHomeBtn(true);
        }
    }
}
