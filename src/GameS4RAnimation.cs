using UnityEngine;
using System.Collections;
using lannelio;
using System.Collections.Generic;

[RequireComponent(typeof(IG_NumberAnimation))]
public class GameS4RAnimation : MonoBehaviour
{

    IG_NumberAnimation anim;
    public GameObject coinAnim;
    //運營獎池
    int[] S4r = new int[4];
    // Use this for initialization
    void Start()
    {
        anim = gameObject.GetComponent<IG_NumberAnimation>();
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing to show until the first S4R values have come.
        if (ClientNetwork.Instance.getS4R() == null)
            return;
         // S4r[3] at 0 is taken to mean "not loaded yet"; if the server value really is 0, the
         // array is fetched again every frame.
         if (S4r[3] == 0)
        {
            Debug.Log("???");
            S4r = ClientNetwork.Instance.getS4R();//取得初始的運營獎池
            anim.SetTargetNumberNow((double)(S4r[3]));
           
        }

        if (IG_NTopBar.m_bS4R_OnRolling)
        {
            S4r = ClientNetwork.Instance.getS4R();//OnS4RJP hands out a new array
            coinAnim.SetActive(true);
            
            anim.SetRollingTime(50);
            anim.SetTargetNumber((double)(S4r[3]));
            // Clearing the flag here makes each raise of it trigger exactly one roll.
            IG_NTopBar.m_bS4R_OnRolling = false;
            StartCoroutine("stopCoin");
        }
    }


    IEnumerator stopCoin()
    {
        // The coins stay on for 50 seconds. A roll inside that window starts another timer, and
        // the earlier one still hides the coins when it ends.
        yield return new WaitForSeconds(50f);
        coinAnim.SetActive(false);
    }
}
