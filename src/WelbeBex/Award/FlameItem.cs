/*
 * Flies a flame bonus value from a hit position to the flame menu and credits it there. SetValue
 * must run before MoveTo, because onMoveDone reads the stored type and value. MoveTo shakes the
 * camera, shrinks bg1 from ten times its size, swaps it for the spinning bg3 and moves the item to
 * destPos. At the end the value is added to the menu's odds or time, a sound plays, and the item
 * recycles. Release hides both backgrounds and restores bg1's scale for reuse.
 */
using Utility;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

using WelbeBex.UI;
using WelbeBex.Event;

namespace WelbeBex.Award
{
    public class FlameItem : AwardBase
    {
        public enum ENUM_FLAME_ITEM_TYPE
        {
            ODDS,
            TIME
        }

        private const int MAX_BG1_SCALE = 10;

        [SerializeField]
        private RectTransform rectTransform;
        [SerializeField]
        private Text text;
        [SerializeField]
        private Image bg1;
        [SerializeField]
        private Image bg3;
        [SerializeField]
        private Transform bg1Transform;
        [SerializeField]
        private Transform bg3Transform;

        int _value;
        ENUM_FLAME_ITEM_TYPE _flameItemType;

        private void Update()
        {
            // Turns 36 degrees per frame, so the spin rate follows the frame rate; at 60 fps that
            // is 2160 degrees per second.
            bg3Transform.Rotate(Vector3.forward, 36);
        }


        public void SetValue(int value, ENUM_FLAME_ITEM_TYPE flameItemType)
        {
            this._flameItemType = flameItemType;
            this._value = value;

            text.text = value.ToString();
        }


        public void MoveTo(Vector2 startPos, Vector3 destPos)
        {
            SingletonMono<WelbeBex_CameraManager>.Instance.Shake(WelbeBex_CameraManager.ENUM_SHAKE_TYPE.SHAKE_BONUS_FROZEN);

            this.rectTransform.anchoredPosition = startPos;
            // Setting anchoredPosition can leave a nonzero local z, so z is reset to 0 before the
            // move starts.
            resetRectTransformPosition();

            this.bg1.gameObject.SetActive(true);
            this.bg1Transform.localScale = Vector3.one * MAX_BG1_SCALE;

            Tween tween1 = this.bg1Transform.DOScale(0, 0.5f).OnComplete(onScaleDone);
            Tween tween2 = this.rectTransform.DOMove(destPos, 1.25f).OnUpdate(resetRectTransformPosition);



            // bg1 shrinks for 0.5 s, then a 0.15 s interval is appended. Join starts the 1.25 s
            // move together with that interval, at 0.5 s, so onMoveDone fires at about 1.75 s.
            DOTween.Sequence().Append(tween1)
                .AppendInterval(0.15f)
                .Join(tween2)
                .OnComplete(onMoveDone);
        }

        private void resetRectTransformPosition()
        {
            rectTransform.localPosition = new Vector3(rectTransform.localPosition.x, rectTransform.localPosition.y, 0);
        }

        private void onScaleDone()
        {
            this.bg1.gameObject.SetActive(false);
            this.bg3.gameObject.SetActive(true);
        }

        private void onMoveDone()
        {
            // Any type other than ODDS is treated as time.
            if (_flameItemType == ENUM_FLAME_ITEM_TYPE.ODDS)
            {
                WelbeBex_UISystem.Instance.GetFlameMenu().PlusOdds(_value);
            }
            else
            {
                WelbeBex_UISystem.Instance.GetFlameMenu().PlusTime(_value);
            }

            SingletonMono<WelbeBex_SoundManager>.Instance.PlaySFX(ENUM_SFX_ID.FLAME_BONUS_GET);

            this.Recycle();
        }

        public override void Release()
        {
            base.Release();

            this.text.text = string.Empty;
            // MoveTo tweens bg1 down to 0, so its scale must be restored here for the next use.
            this.bg1Transform.localScale = Vector3.one;

            this.bg1.gameObject.SetActive(false);
            this.bg3.gameObject.SetActive(false);
        }
    }
}
