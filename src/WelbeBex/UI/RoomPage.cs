using UnityEngine;
using WelbeBex.Data;

namespace WelbeBex.UI
{
    /// <summary>
    /// One page of the room panel: its UIRoom children show a page of rooms, the rest hide.
    /// </summary>
    public class RoomPage : MonoBehaviour
    {
        public void UpdateRooms(RoomData[] rooms)
        {
            UIRoom[] slots = GetComponentsInChildren<UIRoom>(true);
            for (int i = 0; i < slots.Length; i++)
            {
                slots[i].Toggle(i < rooms.Length);
                if (i < rooms.Length)
                    slots[i].SetData(rooms[i]);
            }
        }

        /// <summary>
        /// Slides the page sideways by offset.
        /// </summary>
        public void DoUpdate(float offset)
        {
            RectTransform rt = (RectTransform)transform;
            rt.anchoredPosition = rt.anchoredPosition + new Vector2(offset, 0f);
        }

        public void ForcePosition(Vector2 position)
        {
            ((RectTransform)transform).anchoredPosition = position;
        }
    }
}
