/*
 * Schedules special-fish notices against game time and releases them one at a time.
 * AddNotification stores accepted kinds with their time, and SortNotifications orders them. Each
 * Update moves the earliest entry into a queue once it is within 2 s, then plays at most one
 * queued notice every 1.5 s through GameNotifier. SetGameTime handles a jump in time: it drops
 * entries already due and lets the queue fire at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Utility;

namespace WelbeBex
{
    public class FishNotifier
    {
        const float NOTIFICATION_TIME = 2f;

        /// <summary>
        /// Private struct that shadows the FishNotification component class inside this class; here
        /// it only pairs a time with a kind.
        /// </summary>
        struct FishNotification
        {
            public float time;
            public FishBase.enumFishKind kind;
        }

        List<FishNotification> _notifications;

        Queue<FishNotification> _queue;

        /// <summary>
        /// Earliest game time at which the next queued notice may play; Update pushes it 1.5 s
        /// ahead after each one.
        /// </summary>
        float _notifyTimer;

        public FishNotifier()
        {
            _notifications = new List<FishNotification>();
            _queue = new Queue<FishNotification>();
        }

        public void Cleanup()
        {
            _notifications.Clear();
            _queue.Clear();
        }

        public void Update(float gameTime)
        {
            if (_notifications != null && _notifications.Count > 0)
            {
                // Only index 0 is checked, so the list must be sorted, and one entry moves per
                // call. For example, an entry at 100 is queued once gameTime reaches 98; entries
                // already past are queued too.
                if (_notifications[0].time - gameTime <= NOTIFICATION_TIME)
                {
                    _queue.Enqueue(_notifications[0]);
                    _notifications.RemoveAt(0);
                }
            }

            if (_queue != null && _queue.Count > 0 && _notifyTimer <= gameTime)
            {
                // With NOTIFICATION_TIME at 2 the spacing is 1.5 s, so three entries queued
                // together play at, e.g., 98, 99.5 and 101.
                _notifyTimer = gameTime + (NOTIFICATION_TIME - 0.5f);
                FishNotification n = _queue.Dequeue();
                Notify(n.kind);
            }
        }

        public void SetGameTime(float time)
        {
            _notifyTimer = time;

            if (_notifications != null && _notifications.Count > 0)
            {
                int i = 0;
                while (i < _notifications.Count)
                {
                    // Entries at or before the new time are removed rather than queued, so they
                    // are never shown.
                    if (time >= _notifications[i].time)
                    {
                        _notifications.RemoveAt(i);
                    }
                    else
                    {
                        i++;
                    }
                }
            }
        }

        public void SortNotifications()
        {
            if (_notifications != null && _notifications.Count > 1)
            {
                _notifications.Sort(delegate(FishNotification a, FishNotification b)
                {
                    return a.time.CompareTo(b.time);
                });
            }
        }

        /// <summary>
        /// New entries are appended unsorted; call SortNotifications before Update relies on the
        /// order.
        /// </summary>
        public void AddNotification(float time, FishBase.enumFishKind kind)
        {
            // Last 20seconds is only Bomb Crab.
            if (time >= 340) return;

            switch (kind)
            {
                case FishBase.enumFishKind.FISH_FROZEN_NORNAL_MIN:
                case FishBase.enumFishKind.FISH_FROZEN_NEMO:
                case FishBase.enumFishKind.FISH_FROZEN_BUTTERFLY:
                case FishBase.enumFishKind.FISH_FROZEN_PUFFERFISH:
                case FishBase.enumFishKind.FISH_FROZEN_SEASNAIL:
                case FishBase.enumFishKind.FISH_FROZEN_FLATFISH:
                case FishBase.enumFishKind.FISH_FROZEN_LOBSTER:
                case FishBase.enumFishKind.FISH_FROZEN_SAILFISH:
                case FishBase.enumFishKind.FISH_FROZEN_OCTOPUS:
                case FishBase.enumFishKind.FISH_FROZEN_ANGLEFISH:
                case FishBase.enumFishKind.FISH_FROZEN_SEATURTLE:
                case FishBase.enumFishKind.FISH_FROZEN_SAWTOOTHSHARK:
                case FishBase.enumFishKind.FISH_FROZEN_MANTARAY:
                case FishBase.enumFishKind.FISH_BONUS_BOMB_CRAB:
                case FishBase.enumFishKind.FISH_BONUS_TORPEDO_CRAB:
                case FishBase.enumFishKind.FISH_BONUS_ELECTRO_JELLYFISH:
                    FishNotification notification;
                    notification.time = time;
                    notification.kind = kind;
                    _notifications.Add(notification);
                    break;
                default:
                    break;
            }
        }

        private void Notify(FishBase.enumFishKind kind)
        {
            SingletonMono<GameNotifier>.Instance.FishNotify(kind);
        }
    }
}
