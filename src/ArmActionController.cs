/*
 * Drives a single arm helper that is shown and hidden on request and, when fired, spawns a
 * recovery item, heals the role after a delay and launches a bullet. Init registers the static
 * instance and starts the object hidden, so the Check methods treat the active flag as the shown
 * or hidden state. Bullets and hit effects are reused through two lists. The animator state
 * behaviours refill them through RecycleBullet and RecycleEffect when an animation state exits.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using GameLogic;
using UnityEngine;
using FormulaBase;

public class ArmActionController : BaseSpineObjectController
{
	private static int COMBO_LOWER_LIMITE = 3;
	private static ArmActionController instance = null;
	public bool isEffectOn;
	ArrayList bulletPool;
	ArrayList effectPool;

	public static ArmActionController Instance
	{
		get
		{
			if (instance != null)
			{
				return instance;
			}

			return null;
		}
	}

	public override void SetIdx(int idx)
	{
	}

	public override void OnControllerStart()
	{
	}

	public override void OnControllerAttacked(int result, bool isDeaded)
	{
	}

	public override bool OnControllerMiss(int idx)
	{
		return true;
	}

	/// <summary>
	/// This must run before the pools are used. Until then RecycleBullet and RecycleEffect destroy
	/// objects instead of pooling them, and MkHitEffect does nothing.
	/// </summary>
	public override void Init()
	{
		this.bulletPool = new ArrayList();
		this.effectPool = new ArrayList();

		gameObject.SetActive(false);
		ArmActionController.instance = this;
	}

	public void ComeOutCheck()
	{
		if (gameObject.activeSelf)
		{
			return;
		}

		ComeOut();
	}

	public void GoBackCheck()
	{
		if (!gameObject.activeSelf)
		{
			return;
		}

		GoBack();
	}

	/// <summary>
	/// Fires only while the arm is shown, isEffectOn is set and the result code is 4 or more.
	/// </summary>
	public void FireCheck(uint resultCode)
	{
		if (!gameObject.activeSelf)
		{
			return;
		}

		if (resultCode < 4)
		{
			return;
		}

		if (!this.isEffectOn)
		{
			return;
		}

		Fire();
	}

	public void ComeOut()
	{
		SpineActionController.Play("comein", gameObject);
		gameObject.SetActive(true);
	}

	public void GoBack()
	{
		// The exit animation is started and the object is hidden, so the Check variants see it as gone.
		SpineActionController.Play("comeout", gameObject);
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Fire starts this as a coroutine. Half a second later it adds 20 HP, then spawns the heal
	/// effect.
	/// </summary>
	IEnumerator WaitForRecovery()
	{
		yield return new WaitForSeconds(0.5f);
		FormulaBase.BattleRoleAttributeComponent.Instance.AddHp(20);

		PlayRecoveryEffect();
	}

	void GenerateRecoveryPackage()
	{
		int resultId = 3000;
		string prefabName = "Prefabs/arms/Arm_item";
		GameObject item = StageBattleComponent.Instance.AddObjWithControllerInit(ref prefabName, resultId);

		SpineActionController.Play("comein", item);
	}

	void PlayRecoveryEffect()
	{
		int resultId = 4000;
		string prefabName = "Prefabs/skill/Skill_hp";
		GameObject effect = StageBattleComponent.Instance.AddObjWithControllerInit(ref prefabName, resultId);

		SpineActionController.Play("comein", effect);
	}

	public void Fire()
	{
		GenerateRecoveryPackage();

		StartCoroutine(WaitForRecovery());

		MkBullet();
	}

	public void RecycleBullet(GameObject obj)
	{
		if (obj == null)
		{
			return;
		}

		if (this.bulletPool == null)
		{
			GameObject.Destroy(obj);
			return;
		}

		// The Contains check stops an object from being pooled twice, which would hand the same
		// object out to two requests.
		if (this.bulletPool.Contains(obj))
		{
			return;
		}

		this.bulletPool.Add(obj);
	}

	public void RecycleEffect(GameObject obj)
	{
		if (obj == null)
		{
			return; 
		}

		if (this.effectPool == null)
		{
			GameObject.Destroy(obj);
			return;
		}

		if (this.effectPool.Contains(obj))
		{
			return;
		}

		this.effectPool.Add(obj);
	}

	public void MkHitEffect()
	{
		if (null == this.effectPool)
		{
			return;
		}

		GameObject obj = null;
		// Takes from the end of the list, so reuse is last in, first out. When the list is empty,
		// a new hit object is created from the prefab.
		if (this.effectPool.Count > 0)
		{
			int idx = this.effectPool.Count - 1;
			obj = (GameObject)this.effectPool[idx];
			this.effectPool.RemoveAt(idx);
		} else {
			string prefabName = "Prefabs/fx/bullet_hit";
			obj = StageBattleComponent.Instance.AddObj(ref prefabName);
		}

		obj.SetActive(true);

		Animator animator = obj.GetComponent<Animator>();
		// Rebind resets a reused animator so the animation starts from its beginning and not from
		// a leftover state.
		animator.Rebind();
		animator.Play("bullet_attack_hit");
	}

	void MkBullet()
	{
		GameObject obj = null;
		if (this.bulletPool.Count > 0)
		{
			int idx = this.bulletPool.Count - 1;
			obj = (GameObject)this.bulletPool[idx];
			this.bulletPool.RemoveAt(idx);
		}

		// Covers both an empty pool and a pooled entry whose object was destroyed, since Unity's
		// object test is false for destroyed objects.
		if (!obj)
		{
			string prefabName = "Prefabs/arms/bullet";
			obj = StageBattleComponent.Instance.AddObj(ref prefabName);
		}

		Animator animator = obj.GetComponent<Animator>();
		animator.Rebind();
		animator.Play("bullet_attack");

		// The bullet is activated after its animation is set. ArmBulletController hides it and
		// returns it to the pool when that state exits.
		obj.SetActive(true);
	}
}
