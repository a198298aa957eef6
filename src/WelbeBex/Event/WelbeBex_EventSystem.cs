/*
 * Holds a process-wide publish/subscribe registry that maps each ENUM_EVENT_ID to a list of
 * IEventListener objects. Listeners register and unregister per event, and PostEvent calls OnEvent
 * on each listener registered for that event, in the order they registered. Release empties the
 * registry and drops the instance, so the next call to Instance makes a new, empty one.
 */
using System.Collections.Generic;
using Utility;

namespace WelbeBex.Event
{
    // Event System
    public class WelbeBex_EventSystem
    {
        Dictionary<ENUM_EVENT_ID, List<IEventListener>> _listeners;

        private WelbeBex_EventSystem()
        {
            _listeners = new Dictionary<ENUM_EVENT_ID, List<IEventListener>>();
        }

        private static WelbeBex_EventSystem _instance = null;
        public static WelbeBex_EventSystem Instance
        {
            get
            {
                // The instance is made lazily on first use and is not thread-safe; the callers are
                // expected to run on one thread.
                if (_instance == null)
                {
                    _instance = new WelbeBex_EventSystem();
                }

                return _instance;
            }
        }

        public void Release()
        {
            _listeners.Clear();
            // Anything still holding the old instance keeps a cleared registry that is no longer
            // the shared one.
            _instance = null;
        }

        public void RegisterEvent(ENUM_EVENT_ID evt, IEventListener listener)
        {
            List<IEventListener> listener_list = null;

            if (_listeners.TryGetValue(evt, out listener_list))
            {
                // Adding the same listener twice is refused with a warning, so each listener gets
                // each post only once.
                if (!listener_list.Contains(listener))
                    listener_list.Add(listener);
                else
                    Utility.Debug.Log("Event System - the listener is existed with " + evt + " event", Utility.Debug.ENUM_LOG_MODE.WARNING);
            }
            else
            {
                // The list for an event is created on its first registration.
                listener_list = new List<IEventListener>();
                listener_list.Add(listener);

                _listeners.Add(evt, listener_list);
            }
        }

        public void UnregisterEvent(ENUM_EVENT_ID evt, IEventListener listener)
        {
            List<IEventListener> listener_list = null;

            if (_listeners.TryGetValue(evt, out listener_list))
            {
                // Removing the last listener leaves an empty list under the key, so a later post
                // of that event finds it and calls no one, with no warning.
                if (listener_list.Contains(listener))
                    listener_list.Remove(listener);
                else
                    Utility.Debug.Log("Event System - not found the listener with " + evt + " event", Utility.Debug.ENUM_LOG_MODE.WARNING);
            }
            else
            {
                Utility.Debug.Log("Event System - not found the event: " + evt, Utility.Debug.ENUM_LOG_MODE.WARNING);
            }
        }

        public void PostEvent(ENUM_EVENT_ID evt, object sender, object param = null)
        {
            List<IEventListener> listener_list = null;

            if (_listeners.TryGetValue(evt, out listener_list))
            {
                // The list is copied before dispatch, so listeners added during a post are first
                // called on the next post.
                IEventListener[] snapshot = listener_list.ToArray();
                int count = snapshot.Length;
                for (int i = 0; i < count; i++)
                {
                    snapshot[i].OnEvent(evt, sender, param);
                }
            }
            else
            {
                // The warning is logged only for events that have never had a listener registered.
                Utility.Debug.Log("Event System - not found the event: " + evt, Utility.Debug.ENUM_LOG_MODE.WARNING);
            }
        }
    }
}
