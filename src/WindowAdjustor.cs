/*
 * At start, sets the width to screen height times ScreenW/ScreenH; for example, 1080 at 16:9 gives
 * 1920.
 */
using UnityEngine;

public class WindowAdjustor : MonoBehaviour {

	public float ScreenW;
	public float ScreenH;
	
	void Start () {
		// 根据当前屏幕分辨率相对于设计分辨率的宽高比例，来重设当前分辨率的宽度
		Screen.SetResolution((int)(Screen.height * (this.ScreenW / this.ScreenH)), Screen.height, Screen.fullScreen);
	}
}
