/*
 * Lays out one point per step under this bar and lights only the current step's foreground.
 * OnStart calls SetupPoint to instantiate the points and collect their sprites by name.
 * ForceUpdate toggles those foregrounds and stores the step in LoginInfo.s_mNowStep, which is read
 * back when numberOfSteps is not positive.
 */
using UnityEngine;
[AddComponentMenu("Lobby/Interaction/Progress Point")]
[ExecuteInEditMode]
public class LobbyProgressPoint : UIProgressBar {

	public GameObject mPointPrefab; //PointPrefab有Bg及Fg
	public UISprite[] mFGs; //Prefab中前景
	public UISprite[] mBGs; //Prefab中背景
	public int mNowStep{
		get{
			// Maps the 0-1 bar value to a step index; with 5 steps and value 0.5, Round(0.5 * 4)
			// gives step 2.
			if (numberOfSteps > 0)
			{
				//目前step等於幾,從0開始
				return System.Convert.ToInt16(Mathf.Round(value * (numberOfSteps - 1)));
			}else
			{
				return LoginInfo.s_mNowStep;
			}
		}
	}
	public float mGap; //點與點之間相隔多少pixel
	public string mFGprefix; //PointPrefab中前景的名稱
	public string mBGprefix; //PointPrefab中背景的名稱
	
	protected override void OnStart() {
		
		SetupPoint(numberOfSteps);

	}
	
	
	public void SetupPoint(int pointAmount)
	{
		if(mPointPrefab != null && pointAmount > 0){

			mFGs = new UISprite[pointAmount];
			mBGs = new UISprite[pointAmount];

			// Integer division centers odd counts: 5 points give offset 2 and x at -2..2 gaps,
			// while 4 points give offset 1 and x at -1..2 gaps.
			int offset = (pointAmount - 1) / 2; //把點相對從中間開始平均分佈

			for(int i = 0; i < pointAmount; i++)
			{
				GameObject point = GameObject.Instantiate(mPointPrefab) as GameObject;
				point.name = "ProgressPoint_" + i;
				point.transform.parent = this.transform;
				point.transform.localPosition = new Vector3(mGap*(i-offset), 0f,0f);
				point.transform.localScale = Vector3.one;
				UISprite[] pointsprites = point.GetComponentsInChildren<UISprite>(true); //第一個是自己 第二個是前景  第三個是背景
				for(int j =0; j < pointsprites.Length; j++)
				{
					if(pointsprites[j].name == mFGprefix)
					{
						mFGs[i] = pointsprites[j];
					}else if(pointsprites[j].name == mBGprefix)
					{
						mBGs[i] = pointsprites[j];
					}
				}
			}
		}

	}


	public override void ForceUpdate()
	{
		int nowStep = mNowStep;
		if(mFGs != null && mFGs.Length > mNowStep ){

			for(int i =0; i < mFGs.Length; i++)
			{
				if(i == nowStep)
				{
					mFGs[i].gameObject.SetActive(true);
				}else
				{
					mFGs[i].gameObject.SetActive(false);
				}
			}
			LoginInfo.s_mNowStep = mNowStep;
		}
	}

}
