/*
 * Receives an event ID together with its sender and an untyped parameter.
 */
using UnityEngine;

namespace WelbeBex.Event
{
    public interface IEventListener
    {
        void OnEvent(ENUM_EVENT_ID evt, object sender, object param);
    }
}
