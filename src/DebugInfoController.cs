/*
 * In debug builds, sets a bone-following text mesh to the index of the object controller on the
 * spine object it follows. Outside debug builds, or when the follower or the spine controller is
 * missing, the label destroys itself.
 */
using GameLogic;
using UnityEngine;

public class DebugInfoController : MonoBehaviour
{
	GameObject parentObject;

	void Start()
	{
		// This runs before the debug check, so a label without a BoneFollower is destroyed either
		// way.
		InitParentObject();

		if (!GameGlobal.IS_DEBUG)
		{
			Destroy(this.gameObject);
			return;
		}

		TextMesh text = this.GetComponent<TextMesh>();
		if (text == null)
		{
			return;
		}

		SpineActionController parentSpineController = this.parentObject.GetComponent<SpineActionController>();
		if (parentSpineController == null)
		{
			Destroy(this.gameObject);
			return;
		}

		text.text = parentSpineController.objController.GetIdx().ToString();
	}

	void InitParentObject()
	{
		BoneFollower boneFollower = this.gameObject.GetComponent<BoneFollower>();
		if (boneFollower == null)
		{
			Destroy(this.gameObject);
			return;
		}

		this.parentObject = boneFollower.skeletonRenderer.gameObject;
		if (this.parentObject == null)
		{
			Destroy(this.gameObject);
			return;
		}
	}

}
