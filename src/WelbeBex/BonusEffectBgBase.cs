/*
 * Fades a main background image and a list of extra images in and out with DOTween. Init runs from
 * Start or lazily from Show: it caches the main image's transform, builds a shared auto-killing
 * TweenParams and calls Clean, so every image starts fully transparent. Show activates the object
 * and fades in, and Hide kills running tweens and zeroes alpha again. Subclasses animate m_tf
 * after base.Show, relying on Init having set it.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

namespace WelbeBex
{
    public abstract class BonusEffectBgBase : MonoBehaviour
    {
        //===============================================
        // Properties
        //===============================================
		public Image m_imgEfft; //source image
        public List<Image> m_vecEfft; 

        /// <summary>
        /// Set only by Init and cleared in OnDestroy; null means not yet initialized, which Start,
        /// Init and Show all test.
        /// </summary>
        protected Transform m_tf; //image transform
		protected TweenParams m_tParms;
        //===============================================
        // Messages
        //===============================================
        protected virtual void Start()
        {
			if(m_tf == null)
			{
				Init();
			}
        }
        protected virtual void OnDestroy()
        {
			//Instances release
			Release();

            m_tf = null;

			m_imgEfft = null;
            if( m_vecEfft != null) m_vecEfft.Clear();
            m_vecEfft = null;

			m_tParms = null;
        }

        //===============================================
        // Functions
        //===============================================
		/**
		 * @brief init
		 */
		protected virtual void Init()
		{
			if( m_tf != null ) return;

			//[tw] 初始化補間動畫參數
			m_tParms = new TweenParams().SetAutoKill(true);
            m_tf = m_imgEfft.transform;

			// Clean is virtual, so subclass overrides, such as those that disable a frame
			// animation, already run here during Init.
			Clean();
		}

		/**
		 * @brief show
		 */
		virtual public void Show()
		{
			if(m_tf == null)
			{
				Init();
			}

			if(this.gameObject.activeSelf == false)
			{
				this.gameObject.SetActive(true);
			}

			FadeIn();
		}

		/**
		 * @brief hide
		 */
        virtual public void Hide()
        {
			Release();
			Clean();
        }

		/**
		 * @brief clean
		 */
		virtual public void Clean()
		{
			// The main image is forced to white with zero alpha, while extra images keep their RGB
			// and only lose alpha.
			Color col = new Color(1.0f,1.0f,1.0f,0f);
			m_imgEfft.color = col;

			if(m_vecEfft.Count > 0)
			{
				for(int i=0, num=m_vecEfft.Count; i<num; i++)
				{
					col = m_vecEfft[i].color;
					col.a = 0f;
					m_vecEfft[i].color = col;
				}
			}
		}

		/**
		 * @brief release
		 */
		virtual public void Release()
		{
			// Remove all tween job
			m_imgEfft.DOKill();
			m_tf.DOKill();
			
			for(int i=0, num=m_vecEfft.Count; i<num; i++)
			{
				m_vecEfft[i].DOKill();
				m_vecEfft[i].transform.DOKill();
			}
			
			//[tw] 初始化補間動畫參數
			if(m_tParms != null) m_tParms.Clear();
		}

		protected virtual void FadeIn(float time = 0.2f)
		{
			// Remove all tween job
			m_tf.DOKill();
			
			// Img FadeIn
			m_imgEfft.DOFade(1f, time);
			
			// Other FadeIn
			if(m_vecEfft.Count > 0)
			{
				for(int i=0, num=m_vecEfft.Count; i<num; i++)
				{
					m_vecEfft[i].DOFade(1f, time).SetAs(m_tParms);
				}
			}

		}
		protected virtual void FadeOut(float time = 0.2f)
		{
			// Remove all tween job
			m_tf.DOKill();

			// Img FadeOut
			m_imgEfft.DOFade(0f, time);

			// Other FadeOut
			if(m_vecEfft.Count > 0)
			{
				for(int i=0, num=m_vecEfft.Count; i<num; i++)
				{
					Tween t = m_vecEfft[i].DOFade(0f, time).SetAs(m_tParms);
					// Only the last extra image's fade-out calls Release, which kills all tweens
					// once that fade ends; with an empty list nothing is released afterwards.
					if(i == num - 1) t.OnComplete(Release);
				}
			}

		}
    }
}
