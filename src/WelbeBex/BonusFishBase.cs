/*
 * Shared base for bonus fish: it adds a spawn time limit to leaving IDLE and a public Die that
 * starts the dying state.
 */
using DG.Tweening;
using Utility;
using WelbeBex.PathScript;
using WelbeBex.Effect;
using WelbeBex.UI;
using UnityEngine;

namespace WelbeBex
{
	public abstract class BonusFishBase : FishBase {

        public BonusFishBase(sFishInfo info, float startTime, PathData pathData, WelbeBex_FishSystem fishSystem)
            : base(info, startTime, pathData, fishSystem)
        { 
        }

        protected override void UpdateIdle(float gameTime)
        {
			if (isKilled) {
				m_State.Transition (enumFishState.DEAD);
				return;
			}

            // A bonus fish starts moving only while gameTime is still below
            // FishBase.BONUS_SPAWN_LIMIT_TIME; after that it stays idle unless killed.
            if (m_PathBehav != null && m_PathBehav.CanMove(gameTime) && gameTime < FishBase.BONUS_SPAWN_LIMIT_TIME){
				m_State.Transition (enumFishState.MOVING);
			}
        }

        public void Die(){
            m_State.Transition(enumFishState.DYING);
		}
    }
}
