/*
 * Runs the reward wheel: it picks a cell by weighted chance, spins the wheel object to it, then
 * grants that cell's reward. Start initialises every InfoItem child with ids 1 upward in child
 * order. RotationReward, triggered by SignRewardRight, picks a cell, adds a temporary
 * TweenRotation and spins. When the spin ends, DesTween shows an effect and WaitTime calls
 * RewardItem on the chosen cell after 2 s.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SignRewardLeft : MonoBehaviour {
	public GameObject effectXuanzhong;
	private Transform effectPos;
	//要旋转的GameObject
	private GameObject zhuanTwe;

	/// <summary>
	/// These are per-cell weights in child order; their cumulative sums reach 100.00.
	/// </summary>
	private float[] area = new float[8]{12.82f, 3.85f , 19.23f , 19.23f , 1.28f , 25.64f ,5.13f , 12.82f};
	private InfoItem[] item = new InfoItem[8];

	private TweenRotation nowTweenRot;
	private TweenRotation tr;

	private	 int pos;
	
	private int rd;
	void Awake()
	{
		
		effectPos = transform.Find("EffectPos");
		zhuanTwe = transform.Find("SignRewardZhuan").gameObject;
		// This replaces the eight-slot array with whatever InfoItem children exist.
		item = transform.Find ("SignRewardInfoBg").GetComponentsInChildren<InfoItem>();
	}

	void Start()
	{
		tr = zhuanTwe.GetComponent<TweenRotation>();
		IsSign();
	}
	
	/// <summary>
	/// 已经签到过的就加载选中后的cell的信息
	/// </summary>
	public void IsSign()
	{
		//加载cell信息
		for (int i = 0; i < item.Length; i++) {
			item[i].InitItem(i + 1);
		}
	}

	/// <summary>
	/// 计算抽中格子的概率 
	/// </summary>
	private int CalculationProbability(float[] prob)
	{
		int resultArea = 0;
		// Integer bounds give a whole number from 0 to 99. For example, 20 passes the running
		// totals 12.82 and 16.67 and falls under 35.90, so cell 2 is chosen. The weights come from
		// area, not from prob.
		float value = Random.Range(0, 100);
		for (int i = 0; i < area.Length; i ++) {
			
			float areaValue = TakeSum(i + 1, area);
			if (value <= areaValue) {
				resultArea = i;
				break;
			}
		}
		pos = resultArea;

		Debug.Log ("算出的概率为，算出的概率为，算出的概率为：" + pos);
		return resultArea;
	}

	/// <summary>
	/// 取参数[num]出的和（参数[num]区间的概率）
	/// </summary>
	private float TakeSum(int num, float[] prob)
	{
		float sum = 0;
		for (int i = 0; i < num; i++) {
			sum += prob[i];
		}
		return sum;
	}

	/// <summary>
	/// 旋转一个物体根据它的z轴
	/// </summary>
	public void RotationReward()
	{
		TweenRotation trNow = zhuanTwe.AddComponent<TweenRotation>();
		trNow.from = new Vector3(0,0, tr.transform.localEulerAngles.z);

		rd = CalculationProbability(area);
		// −1800 is five full turns; each cell adds 45°, so eight cells fill 360° and the wheel
		// stops at −rd×45.
		trNow.to = new Vector3(0, 0, (-1800 - rd * 45));
		trNow.duration = 4f;
		trNow.callWhenFinished = "DesTween";
		trNow.onFinished.Add(new EventDelegate(DesTween));

		trNow.animationCurve = tr.animationCurve;
		trNow.Play(true);
		nowTweenRot = trNow;
		// The base tween is given this resting angle as its from value.
		tr.from = new Vector3(0, 0, (-rd * 45));
	}

	
	/// <summary>
	/// 当前组件的Tween播放时 刷新数据 为下次做准备   当前组件的Tween播放完毕后刷新数据
	/// </summary>
	private void DesTween()
	{
		GameObject go = GameObject.Instantiate(effectXuanzhong);
		go.transform.SetParent(effectPos, false);
		// The effect holder is turned to the winning cell's angle, then reset in WaitTime.
		effectPos.rotation = Quaternion.Euler(new Vector3(0, 0, -rd *45));
		GameObject.Destroy(nowTweenRot);
		StartCoroutine(WaitTime(go));
	}

	/// <summary>
	/// 停留一会才显示中奖的数据
	/// </summary>
	/// <returns>The time.</returns>
	IEnumerator WaitTime(GameObject go)
	{
		// WaitForSeconds runs on scaled time, so timeScale is forced to 1 first, otherwise the
		// wait could stall.
		Time.timeScale = 1;
		yield return new WaitForSeconds(2f);

		Debug.Log("抽中格子的pos：" + pos);
		// pos was set to the same value as rd by CalculationProbability.
		item[pos].GetComponent<InfoItem>().RewardItem(1);

		yield return new WaitForSeconds(0.6f);
		GameObject.Destroy(go);
		effectPos.rotation = Quaternion.Euler(new Vector3(0, 0, 0));


	}
}
