/*
 * Represents one lobby table button. SetData stores a room's data, disables the button when the
 * room is full, pads the id to two digits and shows a table sprite chosen by the occupant count.
 * Clicking a room that is not full plays a sound and hands the data to the RoomMatch in the
 * parents. Start caches the Button, so SetData depends on Start having run first.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeBex.Data;
using WelbeBex.Network;

namespace WelbeBex.UI
{
    public class UIRoom : MonoBehaviour
    {
        [SerializeField]
        private Text roomID        = null;
        [SerializeField]
        private Image table        = null;
        private Button _btn        = null;
        private Image _bg          = null; 
        private RoomData _roomData = null;
        
        // Room是否顯示
        public bool isVisible{
            get{ 
                return this.gameObject.activeSelf;
            }
        }
        
        void Start()
        {
            _btn = GetComponent<Button>();
            _btn.onClick.AddListener(OnClick);
            _bg = GetComponent<Image>();
        }
        
        // 設定Room(大廳房間)的資料
        public void SetData(RoomData data)
        {
            _roomData = data;
            // A room counts as full once the occupant count reaches the maximum; for example, 4 of
            // 4 disables the button.
            if(data.m_Num >= data.m_MaxNum)
            {
                _btn.interactable = false;
            }
            else
            {
                _btn.interactable = true;
            }
            // Pads the id to two digits: 7 shows as "07", and 12 stays "12".
            roomID.text         = data.m_ID.ToString().PadLeft(2, '0');
            // The occupant count indexes the clip frames directly, so 0 occupants shows frame 0;
            // SetNativeSize then fits the image to that frame.
            table.sprite        = Utility.SingletonMono<WelbeBex_AnimationDatabase>.Instance.GetAnimationClip("roomMatch", "table").Sprites[data.m_Num];
            table.SetNativeSize();
        }

        // Toggle Room是否顯示
        public void Toggle(bool isOn)
        {           
            // Does nothing when the requested visibility already matches.
            if(isOn == isVisible) return;
            
            this.gameObject.SetActive(isOn);            
        }
        
        // Room被按下時
        private void OnClick()
        {
            if (_roomData != null)
            {
                // The fullness check is repeated at click time, so a room that is full never
                // reaches RoomChose.
                if (_roomData.m_Num >= _roomData.m_MaxNum)
                {
                    return;
                }
                // Sound：選桌
                WelbeBex_SoundManager.Instance.PlaySFX(ENUM_SFX_ID.ROOM_CHOOSE);
                GetComponentInParent<RoomMatch>().RoomChose(_roomData);
            }
        }
    }
}
