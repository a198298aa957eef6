/*
 * Singleton hub that turns game events into on-screen notices. Fish notices play a sound and go
 * straight to the FishNotification component. Boss notices run as a UTask coroutine that waits 5
 * s, sounds the camera alarm, waits 1 s more, plays a sound and then shows the boss notice. Bonus
 * notices and boss tokens come from a pool that is created in Start and released in OnDestroy, so
 * the Create methods need Start to have run.
 */
using System.Collections;
using UnityEngine;
using Utility;

namespace WelbeBex
{
    public class GameNotifier : SingletonMono<GameNotifier>
    {
        public FishNotification fishNotification;

        public BossNotification bossNotification;

        public Font m_fontNotification;
        public Font m_fontSyncNotification;

        private WelbeBex_Pool _pool;

        private UTask _utask;

        void Start()
        {
            _pool = new WelbeBex_Pool("UI Award Pool");
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            fishNotification = null;
            bossNotification = null;
            _pool.Release();
            _pool = null;
        }

        public void Cleanup()
        {
            // A running boss sequence is stopped, so any alarm or notice it has not reached yet is
            // skipped; then the boss notification itself is cancelled.
            if (_utask != null && _utask.Running)
            {
                _utask.Stop();
            }
            bossNotification.CancelNotify();
        }

        public void FishNotify(FishBase.enumFishKind kind)
        {
            //該特殊魚出現, 顯示圖片之前需要發出音效
            SingletonMono<WelbeBex_SoundManager>.Instance.PlaySFX(ENUM_SFX_ID.SFX_SPECIAL_FISH_NOTIFY);

            //該特殊魚出現
            fishNotification.Notify(kind);
        }

        public void BossNotify(FishBase.enumFishKind kind)
        {
            _utask = new UTask(BossNotifyInternal(kind), true);
        }

        IEnumerator BossNotifyInternal(FishBase.enumFishKind kind)
        {
            yield return new WaitForSeconds(5f);

            //該老大魚出現, 發響鬧聲
            SingletonMono<WelbeBex_CameraManager>.Instance.Alarm(true);

            yield return new WaitForSeconds(1.0f);

            //該老大魚出現, 顯示圖片之前需要發出音效
            SingletonMono<WelbeBex_SoundManager>.Instance.PlaySFX(ENUM_SFX_ID.SFX_BOSS_NOTIFY);

            //該老大魚出現
            bossNotification.Notify(kind);
        }

        public BonusNotification CreateBonusNotification(int player, BonusNotification.ENUM_NOTIFICATION notification)
        {
            BonusNotification n = _pool.Spawn<BonusNotification>("bonusNotification");

            //設置轉向
            float z = WelbeBexGlobal.CAMERA_REVERSE ? 180 : 0;
            // Rolled 180 degrees about Z when CAMERA_REVERSE is set, otherwise reset to no
            // rotation.
            n.transform.rotation = Quaternion.Euler(0, 0, z);

            //在這裡指定字型
            n.txtValue.font = m_fontNotification;

            n.Show(player, notification);

            return n;
        }

        public BonusNotification CreateSyncBonusNotification(int player, BonusNotification.ENUM_NOTIFICATION notification)
        {
            SyncBonusNotification n = _pool.Spawn<SyncBonusNotification>("syncBonusNotification");

            //設置轉向
            float z = WelbeBexGlobal.CAMERA_REVERSE ? 180 : 0;
            n.transform.rotation = Quaternion.Euler(0, 0, z);

            //在這裡指定字型
            n.txtValue.font = m_fontSyncNotification;

            // n is typed SyncBonusNotification, so this binds to that class's own Show, which
            // hides the base one, even though the result is returned as BonusNotification.
            n.Show(player, notification);

            return n;
        }

        public BossToken CreateBossToken(BonusNotification.ENUM_NOTIFICATION notification)
        {
            BossToken n = _pool.Spawn<BossToken>("bossToken");
            return n;
        }
    }
}
