/*
 * Shows the special-fish notice. Notify puts the sprite for the given fish kind into the middle
 * icon, runs the image correction component and then fires the Animator trigger "in". The Animator
 * is fetched in Start, so Notify must not run before that. GameNotifier calls Notify right after
 * playing the notification sound.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WelbeBex
{
	/// <summary>
	/// 炸彈蟹的動畫
	/// </summary>
    public class FishNotification : MonoBehaviour
    {
		//===============================================
		// Properties
		//===============================================

		/// <summary>
		/// 動畫
		/// </summary>
        Animator animator;

		/// <summary>
		/// 中圖，魚
		/// </summary>
        public Image icon_02_image;

		/// <summary>
		/// 炸彈蟹貼圖
		/// </summary>
        public Sprite[] iconSprites;

        /// <summary>
        /// Run after every sprite change, including when the fallback case sets a null sprite.
        /// </summary>
        public iG_UImageCorrect uImageCorrect;


		//===============================================
		// Messages
		//===============================================

		private void Start()
        {
            // Taken from the same GameObject; Notify uses it with no null check.
            animator = GetComponent<Animator>();
        }

		//===============================================
		// Functions
		//===============================================

		public void OnDestroy()
		{
			animator = null;
			icon_02_image = null;
			iconSprites = null;
			uImageCorrect = null;

		} // end OnDestroy();

		/// <summary>
		/// 通知要換圖
		/// </summary>
		/// <param name="kind">炸彈蟹種類</param>
		public void Notify(FishBase.enumFishKind kind)
        {
			// 換圖
            ChangeIconImage(kind);

			//圖換完後，觸發下一個動畫(黃色圓框＋大爆炸)
            animator.SetTrigger("in");
        }

		/// <summary>
		/// 切換為爆炸蟹圖
		/// </summary>
		/// <param name="kind">炸彈蟹種類</param>
        private void ChangeIconImage(FishBase.enumFishKind kind)
        {
            // Each kind maps to a fixed index, so iconSprites needs at least 16 entries in exactly
            // this order, e.g. FISH_BONUS_BOMB_CRAB shows iconSprites[1]. These 16 kinds are the
            // same set FishNotifier.AddNotification accepts, so notices queued there always find a
            // case.
            switch (kind)
            {
				case FishBase.enumFishKind.FISH_BONUS_ELECTRO_JELLYFISH:        icon_02_image.sprite = iconSprites[0]; break;
				case FishBase.enumFishKind.FISH_BONUS_BOMB_CRAB:                icon_02_image.sprite = iconSprites[1]; break;
				case FishBase.enumFishKind.FISH_FROZEN_NORNAL_MIN:              icon_02_image.sprite = iconSprites[2]; break;
				case FishBase.enumFishKind.FISH_FROZEN_SEASNAIL:                icon_02_image.sprite = iconSprites[3]; break;
				case FishBase.enumFishKind.FISH_FROZEN_PUFFERFISH:              icon_02_image.sprite = iconSprites[4]; break;
				case FishBase.enumFishKind.FISH_FROZEN_NEMO:                    icon_02_image.sprite = iconSprites[5]; break;
				case FishBase.enumFishKind.FISH_FROZEN_LOBSTER:                 icon_02_image.sprite = iconSprites[6]; break;
				case FishBase.enumFishKind.FISH_FROZEN_ANGLEFISH:               icon_02_image.sprite = iconSprites[7]; break;
				case FishBase.enumFishKind.FISH_FROZEN_OCTOPUS:                 icon_02_image.sprite = iconSprites[8]; break;
				case FishBase.enumFishKind.FISH_BONUS_TORPEDO_CRAB:	            icon_02_image.sprite = iconSprites[9]; break;
				case FishBase.enumFishKind.FISH_FROZEN_FLATFISH:                icon_02_image.sprite = iconSprites[10]; break;
				case FishBase.enumFishKind.FISH_FROZEN_BUTTERFLY:               icon_02_image.sprite = iconSprites[11]; break;
				case FishBase.enumFishKind.FISH_FROZEN_SAILFISH:                icon_02_image.sprite = iconSprites[12]; break;
				case FishBase.enumFishKind.FISH_FROZEN_SEATURTLE:               icon_02_image.sprite = iconSprites[13]; break;
				case FishBase.enumFishKind.FISH_FROZEN_SAWTOOTHSHARK:           icon_02_image.sprite = iconSprites[14]; break;
				case FishBase.enumFishKind.FISH_FROZEN_MANTARAY:                icon_02_image.sprite = iconSprites[15]; break;

                // An unknown kind logs a warning and clears the sprite instead of throwing, and
                // the animation still plays.
                default:
					Utility.Debug.Log("FishNotification - not found the sprite: " + kind, Utility.Debug.ENUM_LOG_MODE.WARNING);
                    icon_02_image.sprite = null;
                    break;
            }

            uImageCorrect.ImageCorrect();
        }

	} // end class FishNotification
}
