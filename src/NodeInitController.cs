/*
 * Delays a node's start by its SpineActionController's startDelay. Init records the index, hides
 * the mesh and arms a countdown, which FixedUpdate lowers while the timer is not paused. Run then
 * shows the mesh, starts the controller and notifies the scene manager.
 */
using UnityEngine;
using GameLogic;
using DYUnityLib;

public class NodeInitController : MonoBehaviour
{
	public int idx = -1;
	/// <summary>
	/// A negative value means no countdown is pending.
	/// </summary>
	private decimal countdown = new decimal(-1);

	void FixedUpdate()
	{
		if (FixUpdateTimer.IsPausing())
		{
			return;
		}

		if (countdown < new decimal(0))
		{
			return;
		}

		// Subtracts 0.01 on each unpaused fixed step. With a startDelay of 0.5 the countdown goes
		// 0.50, 0.49 and so on, reaches zero on the 50th step and calls Run. The next step drops
		// it to -0.01, and after that the method returns early.
		countdown -= new decimal(1, 0, 0, false, 2);
		if (countdown != new decimal(0))
		{
			return;
		}

		Run();
	}

	public void Init(int idx)
	{
		// Only the first call with a non-negative index has any effect.
		if (idx < 0 || this.idx >= 0)
		{
			return;
		}

		this.idx = idx;

		SpineActionController parentController = this.gameObject.GetComponent<SpineActionController>();
		if (parentController == null)
		{
			return;
		}

		if (parentController.startDelay <= 0)
		{
			Run();
			return;
		}

		// Rounding to two places keeps the countdown on the 0.01 grid so that the equality test
		// against zero can be met.
		countdown = decimal.Round((decimal)parentController.startDelay, 2);

		MeshRenderer meshRenderer = this.gameObject.GetComponent<MeshRenderer>();
		if (meshRenderer != null)
		{
			meshRenderer.enabled = false;
		}
	}

	void Run()
	{
		MeshRenderer meshRenderer = this.gameObject.GetComponent<MeshRenderer>();
		if (meshRenderer != null)
		{
			meshRenderer.enabled = true;
		}

		SpineActionController parentController = this.gameObject.GetComponent<SpineActionController>();
		parentController.OnControllerStart();

		GameSceneManager.Instance.OnObjRun(idx);
	}
}
