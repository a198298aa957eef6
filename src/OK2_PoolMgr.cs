/*
 * Singleton that builds six PoolManager spawn pools in Awake (fish, bullets, score, coins, coin
 * effects and heads), parents each under an inspector container and registers the inspector
 * prefabs with their preload counts. Create methods spawn an instance from the matching pool and
 * set its position or scale; CreateFish also initialises the fish handler and stores it at a slot
 * in GameData.m_arrFishHnd. Clear methods despawn an instance, optionally after a delay, and only
 * log a warning if that pool did not spawn it. init must run before CreateFish or ClearFish,
 * because they read GameData, which is only assigned there.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

public class OK2_PoolMgr : MonoBehaviour {
    /// <summary>
    /// Set in Awake and nulled in OnDestroy; Instance returns null outside that window.
    /// </summary>
    private static OK2_PoolMgr m_Instance;

    public List<Transform>  m_vecFishPrefab;
    /// <summary>
    /// Preload counts matched to m_vecFishPrefab by index; a prefab with no matching entry gets 1.
    /// </summary>
    public List<int>        m_vecFishDefNum;
    public List<Transform>  m_vecBulletPrefab;
    public List<int>        m_vecBulletDefNum;
    public Transform        m_ScorePrefab;
    public Transform        m_CoinPrefab;
    public Transform        m_CoinEfftPrefab;
    public Transform        m_HeadPrefab;
    public Transform m_tfFishCntr;
    public Transform m_tfBulletCntr;
    public Transform m_tfScoreCntr;
    public Transform m_tfCoinCntr;

    [HideInInspector]
    public SpawnPool m_PoolFish;
    [HideInInspector]
    public SpawnPool m_PoolBullet;
    [HideInInspector]
    public SpawnPool m_poolScore;
    [HideInInspector]
    public SpawnPool m_poolCoin;
    [HideInInspector]
    public SpawnPool m_poolCoinEfft;
    [HideInInspector]
    public SpawnPool m_poolHead;

    public static OK2_PoolMgr Instance {
        get { return m_Instance; }
    }

    public List<OK2_fishPoolCtrl> m_vecFishPool;


    private OK2_GameData GameData;

    /// <summary>
    /// Reused scratch vector for CreateCoinEfft; only x and y are ever written, so z stays 1.
    /// </summary>
    private Vector3 m_v3Scale = Vector3.one;

	// Use this for initialization
    void Awake () {
        m_Instance = this;

        m_PoolFish = PoolManager.Pools.Create("fish");
        m_PoolBullet = PoolManager.Pools.Create("bullet");
        m_poolScore = PoolManager.Pools.Create("score");
        m_poolCoin = PoolManager.Pools.Create("coin");
        m_poolCoinEfft = PoolManager.Pools.Create("coinEfft");
        m_poolHead = PoolManager.Pools.Create("head");
        
        // Each pool must exist and be parented before prefab pools are added to it by _setPool
        // below.
        _initPool(m_PoolFish,       m_tfFishCntr);
        _initPool(m_PoolBullet,     m_tfBulletCntr);
        _initPool(m_poolScore,      m_tfScoreCntr);
        _initPool(m_poolCoin,       m_tfCoinCntr);
        // Coin effects and heads share the coin container, so all three pool groups sit under
        // m_tfCoinCntr.
        _initPool(m_poolCoinEfft,   m_tfCoinCntr);
        _initPool(m_poolHead,       m_tfCoinCntr);
        
        _setPool(m_PoolFish,    m_vecFishPrefab,    m_vecFishDefNum);
        _setPool(m_PoolBullet,  m_vecBulletPrefab,  m_vecBulletDefNum);
        _setPool(m_poolScore,   m_ScorePrefab, 1);
        _setPool(m_poolCoin,    m_CoinPrefab, 1);
        _setPool(m_poolCoinEfft,m_CoinEfftPrefab, 1);
        _setPool(m_poolHead,    m_HeadPrefab, 1);
	}
    
    // Use this for initialization
    void Start () {
        this.enabled = false;
	}

    public void init() {
        GameData = OK2_GameData.Instance;
	}

    public void clear() {
        // Any exception is only logged, and the pools after the one that threw are not despawned
        // in this call.
        try {
            m_PoolFish.DespawnAll();
            m_PoolBullet.DespawnAll();
            m_poolScore.DespawnAll();
            m_poolCoin.DespawnAll();
            m_poolCoinEfft.DespawnAll();
            m_poolHead.DespawnAll();
        } catch (System.Exception e) {
            Debug.LogWarning(e.ToString());
        }
    }

    public void OnDestroy() {
        // Clears the pools while the references are still valid; the nulling that follows makes
        // Instance return null once this object is destroyed.
        clear();
        m_PoolFish = null;
        m_PoolBullet = null;
        m_poolScore = null;
        m_poolCoin = null;
        m_poolCoinEfft = null;
        m_poolHead = null;
        m_Instance = null;
    }

    //==============================================
    // Function :
    //==============================================
    private void _initPool(SpawnPool pool, Transform cntr) {
        // matchPoolScale makes spawned instances take the pool's scale, which is reset to one on
        // the next line.
        pool.matchPoolScale = true;
        pool.group.parent = cntr;
        pool.transform.localScale = Vector3.one;
    }

    private void _setPool(SpawnPool pool, List<Transform> vecTf, List<int> vecDefNum) {
        // Null prefab slots are skipped but keep their index, so the type IDs passed to CreateFish
        // and CreateBullet still line up with these lists.
        for(int i = 0, len = vecTf.Count; i < len; ++i) {
            if( vecTf[i] == null ) {
                continue;
            }

            if( vecDefNum.Count > i ) {
                _setPool(pool, vecTf[i], vecDefNum[i]);
            } else {
                _setPool(pool, vecTf[i], 1);
            }
        }
    }

    private void _setPool(SpawnPool pool, Transform tf, int preloadAmount = 1) {
        PrefabPool prefabPool = new PrefabPool(tf);
        // A count of 0 means 10; any other value is used as given. Example: 0 preloads 10 and
        // culls above 10, while 3 preloads 3 and culls above 3.
        prefabPool.preloadAmount = preloadAmount == 0 ? 10 : preloadAmount; //default spawn count is 10
        prefabPool.limitInstances = true;
        prefabPool.limitFIFO = false;
        // Each prefab is capped at 500 live instances; with limitFIFO off, a spawn past the cap
        // does not recycle the oldest instance.
        prefabPool.limitAmount = 500;
        prefabPool.cullDespawned = true;        //destroy unused instances over 'cullAbove'
        prefabPool.cullAbove = preloadAmount == 0 ? 10 : preloadAmount;      //the instance destroy will activate, if there are presetAmount count of instances.
        // Despawned instances above cullAbove are destroyed at most one per pass, with passes 10
        // seconds apart.
        prefabPool.cullDelay = 10;
        prefabPool.cullMaxPerPass = 1;
        prefabPool._logMessages = false;        //debug message
        pool._perPrefabPoolOptions.Add(prefabPool);
        pool.CreatePrefabPool(prefabPool);
    }

    public Transform CreateFish(int fishTypeID, int arrIndex, Vector3 v3NowPos, Vector3 v3NxtPos,int FishKind, bool dontDel=false)
	{
        // fishTypeID must be a valid index into m_vecFishPrefab.
        Transform stf = m_PoolFish.Spawn(m_vecFishPrefab[fishTypeID]);

        if (stf != null) {
            stf.localPosition = v3NowPos;
            // arrIndex is the slot in GameData.m_arrFishHnd; when it falls outside the array, the
            // fish is still spawned and returned but is not initialised or recorded, only logged.
            if (GameData.m_arrFishHnd.Length > arrIndex) {
                OK2_fishHnd fishHnd = stf.GetComponent<OK2_fishHnd>();
                fishHnd.setPosition(v3NowPos, v3NxtPos);
                // Uses the ID of the first entry in m_vecMainScript, so that list must not be
                // empty.
                fishHnd.init(GameData.m_vecMainScript[0].m_iMainScriptID,FishKind,dontDel);
                GameData.m_arrFishHnd[arrIndex] = fishHnd;
            } else {
                string strA = "Fish length is not enough! len = " + GameData.m_arrFishHnd.Length + " , index = " + arrIndex;
                Debug.LogError(strA);
                DebugConsole.LogWarning(strA);
            }
        } else {
            string strA = "▼▲▼▲▼▲▼▲▼▲▼▲▼▲▼▲▼▲▼▲▼▲▼▲ CreateFish Error! len = " + GameData.m_arrFishHnd.Length + " , index = " + arrIndex;
            Debug.LogError(strA);
            DebugConsole.LogWarning(strA);
        }

		return stf;
	}


    public Transform CreateBullet(int indexID, Vector3 v3Position)
    {
        Transform stf = m_PoolBullet.Spawn(m_vecBulletPrefab[indexID]);

        // indexID must be a valid index into m_vecBulletPrefab; the position is local to the
        // bullet pool's parent.
        stf.localPosition = v3Position;

        return stf;
    }

    public Transform CreateScore() {
        Transform stScore = m_poolScore.Spawn(m_ScorePrefab);
        return stScore;
    }

    public Transform CreateCoin() {
        Transform tf = m_poolCoin.Spawn(m_CoinPrefab);
        if (tf == null) {
            Debug.LogError("tf is null");
        }
        return tf;
    }

    public Transform CreateCoinEfft(float fScale = 1) {
        Transform tfCoinEfft = m_poolCoinEfft.Spawn(m_CoinEfftPrefab);

        // Only x and y follow fScale, so fScale 0.5 gives a scale of (0.5, 0.5, 1).
        m_v3Scale.x = fScale;
        m_v3Scale.y = fScale;
        tfCoinEfft.localScale = m_v3Scale;

        return tfCoinEfft;
    }

    public Transform CreateHead() {
        Transform tfHead = m_poolHead.Spawn(m_HeadPrefab);
        return tfHead;
    }

    //==============================================
    // Destroy function :
    //==============================================
    public void ClearFish(Transform tfFish, float delayTime = 0)
    {
        // index stays -1 unless a scene fish with this transform is found; -1 is only logged, and
        // the despawn still goes ahead.
        int index = -1;
        OK2_fishHnd[] arr = GameData.m_arrFishHnd;

        var fishes = OK2_GlobalResource.Instance.AllFishMgr.m_vecInSceneFish;

        for (int i = 0, len = fishes.Count; i < len; ++i) {
            if (fishes[i].transform == tfFish) {
                // The fish's SerialID doubles as its slot in GameData.m_arrFishHnd.
                index = fishes[i].m_fishInfo.SerialID;
                break;
            }
        }

        //For debug output error information
        if( index == -1 ) {
            Debug.LogWarning("SID = -1, tf.name = " + tfFish.name);
        }//============

        if (m_PoolFish.IsSpawned(tfFish)) {
            // A delay of exactly 0 despawns at once; any other value uses the pool's timed
            // despawn.
            if (delayTime == 0) {
                m_PoolFish.Despawn(tfFish);
            } else {
                m_PoolFish.Despawn(tfFish, delayTime);
            }

            // The slot is cleared only when this pool spawned the fish and the index lies inside
            // the array.
            if( arr != null && arr.Length > index && index >= 0 ) {
                arr[index] = null;
            }
        } else {
            Debug.LogWarning("███████████ Despawn err! doesn't contains the fish ██████████");
        }
    }

    public void ClearFish(int arrIndex, float delayTime = 0) {
        // Requires a non-null handler in the slot; the slot is emptied before the spawn check, so
        // it ends up null whether or not the despawn happens.
        Transform tfFish = GameData.m_arrFishHnd[arrIndex].transform;
        GameData.m_arrFishHnd[arrIndex] = null;
        if (m_PoolFish.IsSpawned(tfFish)) {
            if (delayTime == 0) {
                m_PoolFish.Despawn(tfFish);
            } else {
                m_PoolFish.Despawn(tfFish, delayTime);
            }
        } else {
            Debug.LogWarning("Despawn err! doesn't contains the fish");
        }
    }

    /// <summary>
    /// The bullet, score, coin, effect and head clears follow the same rule: a delay of 0 despawns
    /// now, any other delay is timed, and an instance not spawned by that pool is only logged.
    /// </summary>
    public void ClearBullet(Transform tfBullet, float delayTime = 0) {
        if (m_PoolBullet.IsSpawned(tfBullet)) {
            if (delayTime == 0) {
                m_PoolBullet.Despawn(tfBullet);
            } else {
                m_PoolBullet.Despawn(tfBullet, delayTime);
            }
        } else {
            Debug.LogWarning("Despawn err! doesn't contains the bullet");
        }
    }

    public void ClearScore(Transform tfScore, float delayTime = 0) {
        if (m_poolScore.IsSpawned(tfScore)) {
            if (delayTime == 0) {
                m_poolScore.Despawn(tfScore);
            } else {
                m_poolScore.Despawn(tfScore, delayTime);
            }
        } else {
            Debug.LogWarning("Despawn err! doesn't contains the score");
        }
    }

    public void ClearCoin(Transform tfCoin, float delayTime = 0) {
	    if (m_poolCoin.IsSpawned(tfCoin)) {
		    if (delayTime == 0) {
			    m_poolCoin.Despawn(tfCoin);
		    } else {
			    m_poolCoin.Despawn(tfCoin, delayTime);
		    }
	    } else {
		    Debug.LogWarning("Despawn err! doesn't contains the coin");
	    }
    }

    public void ClearCoinEfft(Transform tfCoinEfft, float delayTime = 0) {
        if (m_poolCoinEfft.IsSpawned(tfCoinEfft)) {
            if (delayTime == 0) {
                m_poolCoinEfft.Despawn(tfCoinEfft);
            } else {
                m_poolCoinEfft.Despawn(tfCoinEfft, delayTime);
            }
        } else {
            Debug.LogWarning("Despawn err! doesn't contains the coinEfft");
        }
    }

    public void ClearHead(Transform tfHead, float delayTime = 0) {
        if (m_poolHead.IsSpawned(tfHead)) {
            if (delayTime == 0) {
                m_poolHead.Despawn(tfHead);
            } else {
                m_poolHead.Despawn(tfHead, delayTime);
            }
        } else {
            Debug.LogWarning("Despawn err! doesn't contains the Head");
        }
    }
}
