using UnityEngine;

public class ForTest : MonoBehaviour {

	// Update is called once per frame
	void Update () {

		// Logs as an error every frame, and fails if no Renderer is attached.
		Debug.LogError(name + "  " + GetComponent<Renderer>().sharedMaterial.renderQueue);
	}
}
