/*
 * Event IDs, passed as the first argument of IEventListener.OnEvent and numbered 0 to 6 by
 * position.
 */
using UnityEngine;

namespace WelbeBex.Event
{
    public enum ENUM_EVENT_ID
    {
        EVENT_CLICK_AUTO_SHOOT_BTN,
        EVENT_CLICK_CHAGNE_BET_BTN,
        EVENT_CLICK_CHANGE_CANNON_BTN,
        EVENT_PLAYER_READY,
        EVENT_LOCAL_PLAYER_CREDIT_CHANGED,
        EVENT_TOGGLE_AUTO_SHOOT,
        EVENT_MATCH_ERROR,
    }
}
