/*
 * On click, pulses the "CommingSoonPanel" child: its scale rises by 0.05 per physics step from 1
 * to about 1.5, falls back to about 1, then stops, and clicks during a pulse are ignored.
 */
using UnityEngine;
using lannelio;

public class GameButton: MonoBehaviour
{
    const float STEP = 0.05f;
    const float MAX = 1.5f;

    private GameObject goCommingSoon;

    private bool bScaling;
    private bool bIsScaleingUp;
    private float fDesiredScale;

	void Start ()
    {
        goCommingSoon = gameObject.transform.Find("CommingSoonPanel").gameObject;
        bScaling = false;
        bIsScaleingUp = true;
	}

    void FixedUpdate()
    {
        if (bScaling)
        {
            if(bIsScaleingUp)
            {
                // The bound is tested before each step, so the scale can go one step past 1.5 or
                // below 1.0.
                if(goCommingSoon.transform.localScale.x < MAX)
                {
                    fDesiredScale += STEP;
                }
                else
                {
                    bIsScaleingUp = false;
                }
            }
            else
            {
                if(goCommingSoon.transform.localScale.x > 1.0f)
                {
                    fDesiredScale -= STEP;
                }
                else
                {
                    bScaling = false;
                }
            }
            // The two-argument Vector3 sets z to 0.
            goCommingSoon.transform.localScale = new Vector3(fDesiredScale, fDesiredScale);
        }
    }
	
	void Update ()
    {
	
	}

    private void OnClick()
    {
        if(goCommingSoon == null)
        {
            return;
        }

        if(!bScaling)
        {
            fDesiredScale = 1.0f;
            bScaling = true;
            bIsScaleingUp = true;
        }
    }
}
