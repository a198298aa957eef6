/*
 * Each frame reads the primary mouse button and, while it is held, turns the screen point into a
 * world point through the camera found at "Game/Camera". The frame a press begins decides what it
 * does: near the local fort it posts the cannon change event, elsewhere it locks the first moving
 * fish under the point. A hold that began on the cannon keeps isTouch false until release, and
 * releasing clears both flags.
 */
using System;
using UnityEngine;
using Utility;
using WelbeBex.Event;

namespace WelbeBex
{
    /// <summary>
    /// The player's touch on the game. While a finger (or the mouse button) is down, isTouch is true
    /// and touchPosition is the touched point in the world, for the local fort to shoot at. Putting
    /// the finger on a fish locks it (focusFishSID, focusFishKind, onHitFish); putting it on the local
    /// cannon changes the cannon instead of shooting.
    /// </summary>
    public class WelbeBex_InputManager : SingletonMono<WelbeBex_InputManager>
    {
        /// <summary>
        /// A press is on the cannon when it is at most this many world units from the local fort's
        /// position: 50 away counts, 61 does not.
        /// </summary>
        private const float CANNON_TOUCH_RADIUS = 60f;

        public int focusFishSID = -1;
        public FishBase.enumFishKind focusFishKind = FishBase.enumFishKind.NONE;

        public Action<int, FishBase.enumFishKind> onHitFish;

        private Camera m_Camera;
        private bool m_Touch;
        private bool m_HeldOnCannon;
        private Vector2 m_TouchPosition;

        public bool isTouch { get { return m_Touch; } }
        public Vector2 touchPosition { get { return m_TouchPosition; } }

        void Update()
        {
            bool down = Input.GetMouseButton(0);
            if (!down)
            {
                m_Touch = false;
                m_HeldOnCannon = false;
                return;
            }

            // The camera is looked up on each held frame until found; until then isTouch and
            // touchPosition keep their last values.
            if (m_Camera == null)
            {
                GameObject go = GameObject.Find("Game/Camera");
                if (go == null)
                    return;
                m_Camera = go.GetComponent<Camera>();
            }
            Vector3 world = m_Camera.ScreenToWorldPoint(Input.mousePosition);
            m_TouchPosition = new Vector2(world.x, world.y);

            // Only the first frame of a press chooses cannon or fish, so dragging over another
            // fish does not change the lock.
            if (Input.GetMouseButtonDown(0))
            {
                m_HeldOnCannon = OnLocalCannon(m_TouchPosition);
                if (m_HeldOnCannon)
                    WelbeBex_EventSystem.Instance.PostEvent(ENUM_EVENT_ID.EVENT_CLICK_CHANGE_CANNON_BTN, this, null);
                else
                    FocusTouchedFish(m_TouchPosition);
            }
            // Dragging off the cannon still does not shoot, because m_HeldOnCannon stays set until
            // release.
            m_Touch = !m_HeldOnCannon;
        }

        private bool OnLocalCannon(Vector2 pos)
        {
            WelbeBex_FortSystem forts = WelbeBex_FortSystem.Instance;
            int local = SingletonMono<WelbeBex_GameData>.Instance.LocalPlayerID;
            // With no fort system or no seat yet (-1), no press counts as on the cannon.
            if (forts == null || local < 0)
                return false;
            Fort fort = forts.GetFort(local);
            if (fort == null || !fort.isLocalPlayer)
                return false;
            return Vector2.Distance(fort.transform.position, pos) <= CANNON_TOUCH_RADIUS;
        }

        private void FocusTouchedFish(Vector2 pos)
        {
            // A zero-distance cast of radius 1 acts as an overlap test at the point, limited to
            // the fish layer.
            RaycastHit2D[] hits = Physics2D.CircleCastAll(pos, 1f, Vector2.right, 0f, 1 << BulletBase.FISH_LAYER);
            for (int i = 0; i < hits.Length; i++)
            {
                Transform t = hits[i].transform;
                // The hit collider sits two levels below the object carrying FishIdentifier; other
                // hits are skipped.
                if (t == null || t.parent == null || t.parent.parent == null)
                    continue;
                FishIdentifier fish = t.parent.parent.GetComponent<FishIdentifier>();
                // The first hit whose fish is MOVING is locked; if none is, the earlier lock is
                // kept.
                if (fish == null || fish.fishState != FishBase.enumFishState.MOVING)
                    continue;
                focusFishSID = fish.SID;
                focusFishKind = fish.fishKind;
                if (onHitFish != null)
                    onHitFish(fish.SID, fish.fishKind);
                return;
            }
        }
    }
}
