using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utility;
using WelbeBex.Data;

namespace WelbeBex.UI
{
    /// <summary>
    /// Room choice for a room-match theme: asks the server for the room list, shows it on the room
    /// panel (child "roomPanel") and joins the room the player picks. A vacant room is taken at once
    /// and gets a new code; a room with players asks for its code first (the password panel). The
    /// home button leaves the game for the lobby.
    /// </summary>
    public class RoomMatch : MonoBehaviour
    {
        [SerializeField]
        private RoomPanel roomPanel = null;
        [SerializeField]
        private GameObject passwordPanel = null;
        [SerializeField]
        private InputField passwordInput = null;
        [SerializeField]
        private Button btnPasswordOK = null;
        [SerializeField]
        private Button btnPasswordCancel = null;
        [SerializeField]
        private Button btnHome = null;

        private RoomData m_Chosen;

        void Start()
        {
            btnPasswordOK.onClick.AddListener(OnPasswordOK);
            btnPasswordCancel.onClick.AddListener(OnPasswordCancel);
            btnHome.onClick.AddListener(OnHome);
        }

        public void ChooseRoom()
        {
            passwordPanel.SetActive(false);
            roomPanel.Initialize();
            roomPanel.Toggle(true);
            RefreshRoomList();
        }

        public void UpdateRoomList(List<RoomData> rooms)
        {
            roomPanel.UpdateRoomList(rooms);
        }

        public void RefreshRoomList()
        {
            SingletonMono<WelbeBex_MainGame>.Instance.Send_room_list_req();
        }

        public void RoomChose(RoomData room)
        {
            roomPanel.Toggle(false);
            m_Chosen = room;
            if (room.m_Num > 0)
            {
                passwordInput.text = string.Empty;
                passwordPanel.SetActive(true);
                return;
            }
            SingletonMono<WelbeBex_MainGame>.Instance.Send_game_info(room.m_ID, -1);
        }

        /// <summary>
        /// The code is the digits the room's players see in their waiting seats.
        /// </summary>
        private void OnPasswordOK()
        {
            int password;
            if (m_Chosen == null || !int.TryParse(passwordInput.text, out password) || password < 0)
                return;
            passwordPanel.SetActive(false);
            SingletonMono<WelbeBex_MainGame>.Instance.Send_game_info(m_Chosen.m_ID, password);
        }

        private void OnPasswordCancel()
        {
            passwordPanel.SetActive(false);
            roomPanel.Toggle(true);
            RefreshRoomList();
        }

        private void OnHome()
        {
            WelbeBex_Client.Instance.Leave();
            WelbeBex_Client.Instance.OnReturnSelectGame();
        }
    }
}
