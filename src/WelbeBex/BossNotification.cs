/*
 * Shows a timed boss-arrival banner for a fish kind. Start fills the shared scale vectors and
 * colors, then `_init` hides every image, parks the line transforms off screen, stops the bubbles,
 * builds the kind-to-sprite lookup and deactivates the container. Notify needs that setup, because
 * it reads the lookup and the vectors. Notify reactivates the container, swaps in the kind's
 * sprites, starts the looping border jitter and builds one timeline: lines slide in, boss and
 * caption pop from 5x, three echoes pulse outward, then everything leaves. Its end calls
 * CancelNotify, which runs `_init` again.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

namespace WelbeBex
{
    public class BossNotification : MonoBehaviour
    {
        /// <summary>
        /// Inspector entry pairing a fish kind with the boss picture and caption sprite that Notify
        /// applies to the images.
        /// </summary>
        [System.Serializable]
        public class KingIconInfo
        {
            public FishBase.enumFishKind KingKind;
            public Sprite KingImg;
            public Sprite KingWord;
        }

        public Transform m_tfCntr;

        public Transform m_tfLineTop;
        public Transform m_tfLineTopWord;
        public Transform m_tfLineBottom;

        public Image m_imgBg;

        public Transform m_tfBorderTop;
        public Transform m_tfBorderBottom;

        public Image m_imgBoss;
        public List<Image> m_vecImgBossEfft;
        public Image m_imgBossWord;

        public Image m_imgBossBg;
        public Image m_imgEfftLight;
        
        public List<ParticleSystem> m_vecPsBubble;

        public List<KingIconInfo> m_vecKingIconInfo;
        /// <summary>
        /// Rebuilt from m_vecKingIconInfo on every `_init`; Dictionary.Add throws if two entries
        /// share a KingKind.
        /// </summary>
        private Dictionary<FishBase.enumFishKind, KingIconInfo> m_dicKingIconInfo = null;

        /// <summary>
        /// Scratch vectors reused instead of allocating; m_v3Tmp keeps y and z at zero, so `_init`
        /// only sets x.
        /// </summary>
        private Vector2 m_v2Tmp;
        private Vector3 m_v3Tmp;

        /// <summary>
        /// Big5 is the start and exit scale of the boss and caption pops; Big2 is the final scale
        /// of each expanding echo.
        /// </summary>
        private Vector3 m_v3Big5;
        private Vector3 m_v3Big2;

        /// <summary>
        /// Transparent white hides images; the half grey keeps the boss dimmed while on screen
        /// until it brightens to white at exit.
        /// </summary>
        private Color m_colorHide;
        private Color m_colorLightNor;

        /// <summary>
        /// Main banner timeline and the light-blink loop; each is killed before being rebuilt so a
        /// repeated Notify restarts cleanly.
        /// </summary>
        private Sequence m_Sequence = null;
        private Sequence m_SeqEfft = null;

        private bool _show = false;

        /// <summary>
        /// Local x where the lines wait off screen: the two top lines at +1270 and the bottom line
        /// at -1270, sliding to 0 when shown.
        /// </summary>
        private readonly int DEF_OUT_X = 1270;

        #region Unity
        // Use this for initialization
        void Start()
        {
            m_v2Tmp = Vector2.zero;
            m_v3Tmp = Vector3.zero;

            m_v3Big5 = new Vector3(5f, 5f, 5f);
            m_v3Big2 = new Vector3(2f, 2f, 2f);

            m_colorHide = new Color(1f, 1f, 1f, 0f);
            m_colorLightNor = new Color(0.5f, 0.5f, 0.5f, 1f);

            _init();
        }

        void OnDestroy()
        {
            // Kill(false) skips completion callbacks, so destroying the object never triggers
            // CancelNotify on the released references.
            DOTween.Kill(m_tfBorderTop, false);
            DOTween.Kill(m_tfBorderBottom, false);

            if (m_Sequence != null) m_Sequence.Kill(false);
            if (m_SeqEfft != null) m_SeqEfft.Kill(false);

            m_tfCntr = null;
            m_tfLineTop = null;
            m_tfLineTopWord = null;
            m_tfLineBottom = null;
            m_imgBg = null;
            m_tfBorderTop = null;
            m_tfBorderBottom = null;
            m_imgBoss = null;
            m_vecImgBossEfft = null;
            m_imgBossWord = null;
            m_imgBossBg = null;
            m_imgEfftLight = null;
            m_vecPsBubble = null;
            m_vecKingIconInfo = null;
            m_dicKingIconInfo = null;
            m_Sequence = null;
            m_SeqEfft = null;
        }
        #endregion

        #region Notify Func
        public void Notify(FishBase.enumFishKind kind)
        {
            if (!m_tfCntr.gameObject.activeSelf)
            {
                m_tfCntr.gameObject.SetActive(true);
            }

            // TryGetValue overwrites this instance; for an unlisted kind the sprites from the
            // previous notification stay.
            KingIconInfo kingIconInfo = new KingIconInfo();
            if (m_dicKingIconInfo.TryGetValue(kind, out kingIconInfo))
            {
                m_imgBoss.sprite = kingIconInfo.KingImg;
                _resetImgSize(m_imgBoss);

                for (int i = 0, cnt = m_vecImgBossEfft.Count; i < cnt; i++)
                {
                    m_vecImgBossEfft[i].sprite = kingIconInfo.KingImg;
                    _resetImgSize(m_vecImgBossEfft[i]);
                }
                
                m_imgBossWord.sprite = kingIconInfo.KingWord;
                _resetImgSize(m_imgBossWord);
            }

            // At least three echo images are required, since index 2 is read; any extra ones get
            // the sprite but no animation.
            Transform tfBoss = m_imgBoss.transform;
            Image imgBossEfft1 = m_vecImgBossEfft[0];
            Image imgBossEfft2 = m_vecImgBossEfft[1];
            Image imgBossEfft3 = m_vecImgBossEfft[2];

            // Timeline offsets: the pops start at 0.4 s, the echoes at 0.5 s (stepped by 0.2 s
            // below), and the exit begins at 4.4 s.
            float fStartTime = 0.4f;
            float fTime = 0.5f;
            float fWordOutTime = 4.4f;

            // The border tweens run outside the sequence with infinite loops, moving ±19 units
            // every 0.2 s; killing first stops repeated calls from stacking them.
            DOTween.Kill(m_tfBorderTop, false);
            DOTween.Kill(m_tfBorderBottom, false);

            m_tfBorderTop.DOLocalMoveX(-19f, 0.2f, false).SetEase(Ease.Linear).SetLoops(-1);
            m_tfBorderBottom.DOLocalMoveX(19f, 0.2f, false).SetEase(Ease.Linear).SetLoops(-1);

            // Insert places each tween at an absolute time. The zero-length scale at 0 snaps the
            // boss to 5x, and from 0.4 s it shrinks to 1x in 0.2 s while fading in to half grey.
            if (m_Sequence != null) m_Sequence.Kill(false);
            m_Sequence = DOTween.Sequence();
            m_Sequence.Append(m_tfLineTop.DOLocalMoveX(0, 0.5f, false))
                       .Insert(0, m_tfLineTopWord.DOLocalMoveX(0, 0.5f, false))
                       .Insert(0, m_tfLineBottom.DOLocalMoveX(0, 0.5f, false))
                       .Insert(0, DOTween.ToAlpha(() => { return m_imgBg.color; }, x =>
                       {
                           m_imgBg.color = x;
                       }, 1f, 0.5f))
                       .Insert(0, tfBoss.DOScale(m_v3Big5, 0f))
                       .Insert(fStartTime, tfBoss.DOScale(1f, 0.2f))
                       .Insert(fStartTime, DOTween.To(() => { return m_imgBoss.color; }, x =>
                       {
                           m_imgBoss.color = x;
                       }, m_colorLightNor, 0.2f))
                       .Insert(0, m_imgBossWord.transform.DOScale(m_v3Big5, 0f))
                       .Insert(fStartTime, m_imgBossWord.transform.DOScale(1f, 0.2f))
                       .Insert(fStartTime, DOTween.To(() => { return m_imgBossWord.color; }, x =>
                       {
                           m_imgBossWord.color = x;
                       }, Color.white, 0.2f).OnComplete(() =>
                       {
                           // Fires at 0.6 s, once the caption has fully faded in, so bubbles and
                           // light start with the caption.
                           _showEffect();
                       }))
                       .Insert(fTime, DOTween.ToAlpha(() => { return m_imgBossBg.color; }, x =>
                       {
                           m_imgBossBg.color = x;
                       }, 1f, 0.1f))
                       .Insert(fTime, imgBossEfft1.transform.DOScale(Vector3.one, 0f))
                       .Insert(fTime, imgBossEfft2.transform.DOScale(Vector3.one, 0f))
                       .Insert(fTime, imgBossEfft3.transform.DOScale(Vector3.one, 0f))
                       .Insert(fTime, DOTween.ToAlpha(() => { return imgBossEfft1.color; }, x =>
                       {
                           // At 0.5 s all three echoes snap to 1x scale and half alpha, ready to
                           // pulse.
                           imgBossEfft1.color = x;
                       }, 0.5f, 0f))
                       .Insert(fTime, DOTween.ToAlpha(() => { return imgBossEfft2.color; }, x =>
                       {
                           imgBossEfft2.color = x;
                       }, 0.5f, 0f))
                       .Insert(fTime, DOTween.ToAlpha(() => { return imgBossEfft3.color; }, x =>
                       {
                           imgBossEfft3.color = x;
                       }, 0.5f, 0f))
                       .Insert(fTime + 0.1f, imgBossEfft1.transform.DOScale(m_v3Big2, 0.5f).SetEase(Ease.OutQuad))
                       .Insert(fTime + 0.1f, DOTween.ToAlpha(() => { return imgBossEfft1.color; }, x =>
                       {
                           imgBossEfft1.color = x;
                       }, 0f, 0.5f));

            // Each later echo starts 0.2 s after the previous one: echo 1 scales and fades from
            // 0.6 s, echo 2 scales at 0.7 s and fades at 0.8 s, and echo 3 at 0.9 s and 1.0 s.
            fTime += 0.2f;
            m_Sequence.Insert(fTime, imgBossEfft2.transform.DOScale(m_v3Big2, 0.5f).SetEase(Ease.OutQuad))
                       .Insert(fTime + 0.1f, DOTween.ToAlpha(() => { return imgBossEfft2.color; }, x =>
                       {
                           imgBossEfft2.color = x;
                       }, 0f, 0.5f));

            fTime += 0.2f;
            m_Sequence.Insert(fTime, imgBossEfft3.transform.DOScale(m_v3Big2, 0.5f).SetEase(Ease.OutQuad))
                       .Insert(fTime + 0.1f, DOTween.ToAlpha(() => { return imgBossEfft3.color; }, x =>
                       {
                           imgBossEfft3.color = x;
                       }, 0f, 0.5f))
                       .Insert(fWordOutTime, m_tfLineTop.DOLocalMoveX(DEF_OUT_X, 0.6f, false))
                       .Insert(fWordOutTime, m_tfLineTopWord.DOLocalMoveX(DEF_OUT_X, 0.6f, false))
                       .Insert(fWordOutTime, m_tfLineBottom.DOLocalMoveX(-DEF_OUT_X, 0.6f, false))
                       .Insert(fWordOutTime, DOTween.ToAlpha(() => { return m_imgBossBg.color; }, x =>
                       {
                           // From 4.4 s the lines slide back off screen over 0.6 s while the
                           // backdrops fade out over 0.5 s.
                           m_imgBossBg.color = x;
                       }, 0f, 0.5f))
                       .Insert(fWordOutTime, DOTween.ToAlpha(() => { return m_imgBg.color; }, x =>
                       {
                           m_imgBg.color = x;
                       }, 0f, 0.5f))
                       .Insert(fWordOutTime, DOTween.To(() => { return m_imgBoss.color; }, x =>
                       {
                           // The boss brightens from half grey to white in 0.2 s, then from 4.5 s
                           // fades out and grows back to 5x over 0.5 s.
                           m_imgBoss.color = x;
                       }, Color.white, 0.2f))
                       .Insert(fWordOutTime + 0.1f, DOTween.ToAlpha(() => { return m_imgBoss.color; }, x =>
                       {
                           m_imgBoss.color = x;
                       }, 0f, 0.5f))
                       .Insert(fWordOutTime + 0.1f, tfBoss.DOScale(m_v3Big5, 0.5f))
                       .Insert(fWordOutTime, DOTween.ToAlpha(() => { return m_imgBossWord.color; }, x =>
                       {
                           m_imgBossWord.color = x;
                       }, 0f, 0.3f))
                       .Insert(fWordOutTime, m_imgBossWord.transform.DOScale(m_v3Big5, 0.5f).SetEase(Ease.OutQuad))
                       .OnComplete(() =>
                       {
                           // The last tweens end at 5.0 s (4.4 + 0.6 and 4.5 + 0.5), so the banner
                           // lasts five seconds before CancelNotify resets it.
                           CancelNotify();
                       });
        }

        private void _showEffect()
        {
            // Bubbles play at the same moment the light starts blinking.
            for (int i = 0, cnt = m_vecPsBubble.Count; i < cnt; i++)
            {
                m_vecPsBubble[i].Play();
            }

            m_SeqEfft = DOTween.Sequence();
            m_SeqEfft.Append(DOTween.ToAlpha(() => { return m_imgEfftLight.color; }, x =>
                      {
                          m_imgEfftLight.color = x;
                      }, 1f, 0.3f))
                      .Insert(0.3f, DOTween.ToAlpha(() => { return m_imgEfftLight.color; }, x =>
                      {
                          m_imgEfftLight.color = x;
                      }, 0.1f, 0.3f));
            // Each loop raises the light to full alpha in 0.3 s and drops it to 0.1 in 0.3 s; six
            // loops take 3.6 s, so the blink runs from 0.6 s to 4.2 s, before the exit.
            m_SeqEfft.SetLoops(6);
        }

        public void CancelNotify()
        {
            // Called by the main timeline's end or directly to abort; it switches the camera alarm
            // off and then resets the banner.
            Utility.SingletonMono<WelbeBex_CameraManager>.Instance.Alarm(false);
            _init();
        }

        /// <summary>
        /// Also run from Start, so the banner begins hidden. Kill(false) does not fire OnComplete,
        /// so resetting from inside CancelNotify does not re-enter it.
        /// </summary>
        private void _init()
        {
            DOTween.Kill(m_tfBorderTop, false);
            DOTween.Kill(m_tfBorderBottom, false);

            if (m_Sequence != null) m_Sequence.Kill(false);
            if (m_SeqEfft != null) m_SeqEfft.Kill(false);

            m_v3Tmp.x = DEF_OUT_X;
            m_tfLineTop.localPosition = m_v3Tmp;
            m_tfLineTopWord.localPosition = m_v3Tmp;
            m_v3Tmp.x = -DEF_OUT_X;
            m_tfLineBottom.localPosition = m_v3Tmp;

            m_imgBg.color = m_colorHide;
            m_imgBoss.color = m_colorHide;

            for (int i = 0, cnt = m_vecImgBossEfft.Count; i < cnt; i++)
            {
                m_vecImgBossEfft[i].color = m_colorHide;
                // Only the echo scales are reset; the boss and caption scales are set to 5x at
                // time 0 by the next Notify.
                m_vecImgBossEfft[i].transform.localScale = Vector3.one;
            }

            m_imgBossWord.color = m_colorHide;

            m_imgBossBg.color = m_colorHide;
            m_imgEfftLight.color = m_colorHide;

            for (int i = 0, cnt = m_vecPsBubble.Count; i < cnt; i++)
            {
                m_vecPsBubble[i].Stop();
            }

            // A fresh dictionary on each reset means inspector list changes are picked up on the
            // next cancel.
            m_dicKingIconInfo = new Dictionary<FishBase.enumFishKind, KingIconInfo>();
            for (int i = 0, cnt = m_vecKingIconInfo.Count; i < cnt; i++)
            {
                m_dicKingIconInfo.Add(m_vecKingIconInfo[i].KingKind, m_vecKingIconInfo[i]);
            }

            // Hidden until Notify reactivates it.
            m_tfCntr.gameObject.SetActive(false);
        }
        #endregion

        /// <summary>
        /// Sizes the image to its sprite and sets the rect pivot to the sprite's own pivot, in 0–1
        /// units. Example: a 200×100 sprite pivoting at (100, 20) gets pivot (0.5, 0.2), so scaling
        /// centres on that point.
        /// </summary>
        private void _resetImgSize(Image img)
        {
            img.SetNativeSize();

            m_v2Tmp.x = img.sprite.pivot.x / img.sprite.rect.width;
            m_v2Tmp.y = img.sprite.pivot.y / img.sprite.rect.height;
            img.GetComponent<RectTransform>().pivot = m_v2Tmp;
        }
    }
}
