/*
 * Keeps inactive fish cloned from a template under a parent and hands them out on request. init
 * must run first, because createFish clones the template it stores under the parent it stores.
 * getFishFromPool takes the oldest pooled fish and activates it, or clones a new active fish when
 * the pool is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class OK2_fishPoolCtrl : MonoBehaviour
{
	private					Transform				m_tfFishBase;
	private					Transform				m_tfParent;
	private					List<OK2_fishHnd>		m_vecFishPool;
	
	void Awake()
	{
		m_vecFishPool = new List<OK2_fishHnd>();
	}

	void Start()
	{
		// Disabled after start because the pool needs no per-frame work.
		this.enabled = false;
	}

	public void init(Transform tfBase , int Num , Transform tfParent)
	{
		if(tfBase == null){
			Debug.LogError("fish base transform is null!!");
		}
		if(tfParent == null){
			Debug.LogError("fish parent transform is null!!");
		}
		m_tfParent		= tfParent;
		m_tfFishBase	= tfBase;
		
		for(int i = 0 ; i < Num ; i++){
			m_vecFishPool.Add(createFish());
		}
	}

	public void clear()
	{
	}

	public OK2_fishHnd createFish(bool bActive = false)
	{
		GameObject		fish_ob = NGUITools.AddChild(m_tfParent.gameObject , m_tfFishBase.gameObject);
		
		OK2_fishHnd	fish_hnd = fish_ob.GetComponent<OK2_fishHnd>();
		if(fish_hnd == null){
			Debug.LogError("createFish null!!!!!!!!!!!");
		}
		fish_ob.SetActive(bActive);
		return fish_hnd;
	}

	public OK2_fishHnd getFishFromPool()
	{
		OK2_fishHnd fish_hnd = null;
		if(m_vecFishPool.Count > 0){

			fish_hnd = m_vecFishPool[0];
			// Taking from the front hands fish out in the order init created them.
			m_vecFishPool.RemoveAt(0);
			fish_hnd.gameObject.SetActive(true);
			
		}else{
			fish_hnd = createFish(true);
		}
		return fish_hnd;
	}
	
	public void setFishToPool(OK2_fishHnd fish)
	{
	}
}
