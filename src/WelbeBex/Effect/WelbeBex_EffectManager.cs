/*
 * Central scene singleton that spawns effects from the "Effect Pool" through a WelbeBex_Pool and
 * controls a light-mask sprite. Most Create methods place a pooled object and start
 * RecycleInternal to despawn it after a fixed number of seconds. Others hand the return to the
 * effect itself, as with the net's tween, the flame icon's callback and the tiger swirl's
 * fade-out. Start must run before any Create call or light-mask call, because it builds the pool
 * and caches the mask renderer; OnDestroy releases the pool.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using WelbeBex.Gun;
using WelbeBex.UI;
using Utility;

namespace WelbeBex.Effect
{
    /// <summary>
    /// 關於特效產生的處理
    /// </summary>
    public class WelbeBex_EffectManager : SingletonMono<WelbeBex_EffectManager>
    {
        WelbeBex_Pool _pool;

        public GameObject _LightMaskGO = null;
        /// <summary>
        /// Cached from _LightMaskGO in Start; both the light-mask setters and ResetLightMask write
        /// to its material.
        /// </summary>
        SpriteRenderer m_lightMaskSP;

        void Start()
        {
            _pool = new WelbeBex_Pool("Effect Pool");

            m_lightMaskSP = _LightMaskGO.GetComponent<SpriteRenderer>();
            // Clearing FishPos0 at start means the shader does not keep whatever position the
            // material was saved with.
            ResetLightMask();

        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // The pool is released and set to null, so the RecycleInternal and Recycle null checks
            // skip the despawn after teardown.
            _pool.Release();
            _pool = null;
            _LightMaskGO = null;
            m_lightMaskSP = null;
        }

        /// <summary>
        /// 大魚死亡特效
        /// </summary>
        /// <param name="position"></param>
        public void CreateBigFishEffect(Vector3 position)
        {
            SingletonMono<WelbeBex_CameraManager>.Instance.Shake(WelbeBex_CameraManager.ENUM_SHAKE_TYPE.SHAKE_BIG_FISH);

            Transform t = _pool.Spawn("burst_coin_small");
            t.transform.position = position;
            // The coin burst goes back to the pool 4 s after it is spawned.
            StartCoroutine(this.RecycleInternal(t, 4.0f));
        }

        private IEnumerator RecycleInternal(Transform t, float recycleTime)
        {
            yield return new WaitForSeconds(recycleTime);

            // The pool may have been set to null by OnDestroy while this coroutine was waiting.
            if (_pool != null)
            {
                _pool.Despawn(t);
            }
        }

        /// <summary>
        /// Used as the FlameIcon recycleCallback; like RecycleInternal, it skips the despawn once
        /// the pool is gone.
        /// </summary>
        private void Recycle(Transform t)
        {
            if (_pool != null)
            {
                _pool.Despawn(t);
            }
        }

        /// <summary>
        /// 老闆魚的金幣特效
        /// </summary>
        /// <param name="position"></param>
        public void CreateBossCoinEffect(Vector3 position)
        {
            Transform t = _pool.Spawn("bossCoinEffect");
            t.transform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(0f, 360f));
            t.transform.position = position;
            StartCoroutine(this.RecycleInternal(t, 5.5f));
        }

        /// <summary>
        /// 魚網特效
        /// </summary>
        /// <param name="position"></param>
        /// <param name="isLocal"></param>
        public void CreateNetEffect(Vector3 position, bool isLocal)
        {
            // The local player's shots use "net_01" and every other player's shots use "net_02".
            string spName = isLocal ? ("net_01") : ("net_02");
            NetEffect t = _pool.Spawn<NetEffect>(spName);
            t.transform.position = position;
            // The net despawns itself when its Explode sequence ends (0.7 s), so only the bubble
            // needs a timed despawn here.
            t.Explode();

            Transform tBubble = _pool.Spawn("bubble");
            tBubble.transform.position = position;
            tBubble.transform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(0f, 360f));
            StartCoroutine(RecycleInternal(tBubble, 2.0f));
        }

        /// <summary>
        /// 火焰炮彈特效
        /// </summary>
        /// <param name="position"></param>
        /// <param name="rotation"></param>
        public void CreateFlameEffect(Vector3 position, Quaternion rotation)
        {
            Transform t = _pool.Spawn("flameExp");
            t.position = position;
            t.rotation = rotation;
            WelbeBex_SpriteAnimation animComp = t.GetComponent<WelbeBex_SpriteAnimation>();
            // The animation is rewound because a pooled instance would otherwise resume from where
            // its last use stopped.
            animComp.ResetToBeginning();
        }

        /// <summary>
        /// 電母魚特效
        /// </summary>
        /// <param name="position"></param>
        public void CreateJellyFishLighting(Vector3 position)
        {
            Transform t = _pool.Spawn("jellyfishLighting");
            t.position = position;
        }

        /// <summary>
        /// 電球魚特效
        /// </summary>
        /// <param name="position"></param>
        public void CreateFishLightingBall(Vector3 position)
        {
            Transform t = _pool.Spawn("fishLightingBall");
            t.position = position;
            StartCoroutine(RecycleInternal(t, 3.0f));
        }

        /// <summary>
        /// 電球魚的電球特效
        /// </summary>
        /// <param name="position"></param>
        public void CreateElectricBall(Vector3 position)
        {
            Transform t = _pool.Spawn("electricBall");
            t.position = position;
            StartCoroutine(RecycleInternal(t, 1.5f));
        }

        public WelbeBex_SpriteAnimation CreateTigerSwirl(Vector3 position)
        {
            Transform t = _pool.Spawn("tiger_swirl");
            t.position = position;
            WelbeBex_SpriteAnimation comp = t.GetComponent<WelbeBex_SpriteAnimation>();
            if (comp != null)
            {
                // Fade-in over 0.2 s; the null check allows for prefabs that lack the sprite
                // animation component.
                comp.FadeIn(0.2f, null, 1.0f);
            }

            // The swirl stays for 2 s, then fades out over the default 0.5 s, and is despawned in
            // the FadeOut callback.
            StartCoroutine(TigerSwirlFadeOut(t, comp, 2.0f));

            return comp;
        }

        public IEnumerator TigerSwirlFadeOut(Transform t, WelbeBex_SpriteAnimation ani, float showTime, float fadeOutTime = 0.5f)
        {
            yield return new WaitForSeconds(showTime);

            // Despawn happens only in the FadeOut callback, so a swirl without
            // WelbeBex_SpriteAnimation stays spawned.
            if (ani != null) {
                ani.FadeOut(fadeOutTime, () => { _pool.Despawn(t); });
            }
        }


        /// <summary>
        /// 鮪魚飛彈實體現身後的特效
        /// </summary>
        /// <param name="position"></param>
        /// <param name="isLocal"></param>
        public void CreateTorpedoDown(Vector2 position, bool isLocal)
        {
            Transform t = _pool.Spawn("torpedo_down");
            t.position = position;
            // Player IDs 0 and 1 get rotation 0 and higher IDs get 180, so the effect is flipped
            // for the players with IDs of 2 and up.
            t.rotation = Quaternion.Euler(0, 0, SingletonMono<WelbeBex_GameData>.Instance.LocalPlayerID < 2 ? (0) : (180));
            // The explosion sound plays 1.5 s after spawning; the second argument is 0 for the
            // local player and -0.25 for everyone else.
            DoTweenExtension.DelayCall(1.5f, () => { SingletonMono<WelbeBex_SoundManager>.Instance.PlaySFX(ENUM_SFX_ID.SFX_BONUS_TORPEDO_EXPLOSION, isLocal ? 0.0f : -0.25f); });
            StartCoroutine(RecycleInternal(t, 5.5f));
        }

        /// <summary>
        /// 火魚死亡火焰特效
        /// </summary>
        /// <param name="position"></param>
        public Transform CreateFishDieFire(Vector2 position)
        {
            Transform t = _pool.Spawn("fish_die_fire");
            t.position = position;
            StartCoroutine(RecycleInternal(t, 5.5f));
            // The transform is returned so the caller can move it, but the pool still takes it
            // back after 5.5 s.
            return t;
        }

        /// <summary>
        /// 進化大砲特效
        /// </summary>
        /// <param name="playerID"></param>
        /// <returns></returns>
        public FlameIcon CreateFlameIcon(int playerID)
        {
            FlameIcon icon = _pool.Spawn<FlameIcon>("flameIcon");
            icon.PlayAnimation(playerID);
            // The callback is assigned after PlayAnimation starts, which works because the
            // sequence calls Recycle only about 6.9 s later.
            icon.recycleCallback = Recycle;
            return icon;
        }

        /// <summary>
        /// 設置燈光遮罩設置開關
        /// </summary>
        /// <param name="isOn"></param>
        public void ToggleLightMask(bool isOn)
        {
            // The reset comes before activation so a newly shown mask does not use the last fish
            // position.
            if (isOn) ResetLightMask();
            _LightMaskGO.SetActive(isOn);
        }

        /// <summary>
        /// 設置燈光遮罩座標
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="pos"></param>
        public void SetLightMask(string propertyName, Vector3 pos, float intensity = 0.3f)
        {
            // Positions sent while the mask is hidden (or gone with the scene) are dropped, not
            // queued.
            if (_LightMaskGO == null || !_LightMaskGO.activeSelf) return;

            // The intensity is packed into z of the vector the shader receives; for example pos
            // (1, 2, 0) with the default 0.3 is sent as (1, 2, 0.3).
            pos.z = intensity;
            m_lightMaskSP.material.SetVector(propertyName, pos);
        }

        public void ResetLightMask()
        {
            m_lightMaskSP.material.SetVector("FishPos0", Vector3.zero);
        }
    }
}
