/*
 * A mount block whose enableConflict flag is switched on when the controller starts.
 */
using UnityEngine;

public class ItemDetectController : PhysicsMountBlockController {

	public bool enableConflict = false;

	public override void OnControllerStart()
	{
		enableConflict = true;
	}

}
