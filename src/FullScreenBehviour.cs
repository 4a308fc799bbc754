/*
 * Resizes its RectTransform once, in Awake, to a 960x640 design size widened or heightened to
 * match the screen's aspect ratio.
 */
using UnityEngine;

public class FullScreenBehviour : MonoBehaviour{

	int lastWidth;
	int lastHeight;



	void Awake(){
		setFullScreen ();
	}
    void Update()
    {
    }

	void setFullScreen(){
		int width = Screen.width;
		int height = Screen.height;

		// lastWidth and lastHeight start at 0, so the first call always applies.
		if (width != lastWidth || height != lastHeight) {

			lastWidth = width;
			lastHeight = height;

			int designWidth = 960;
			int designHeight = 640;

			float designAspect = designWidth / (float)designHeight;
			float screenAspect = width / (float)height;

			// A 1920x1080 screen (1.78 > 1.5) gives floor(640*1.78)=1137, so 1137x640; a portrait
			// 768x1024 screen (0.75) gives 960x1280.
			if(designAspect < screenAspect){
				designWidth = Mathf.FloorToInt(designHeight * screenAspect);
			}
			else if(designAspect > screenAspect){
				designHeight = Mathf.FloorToInt(designWidth / screenAspect);
			}

			float ratio = designWidth / (float)width;

			RectTransform r = transform as RectTransform;
			if(r != null){
				r.sizeDelta = new Vector2(designWidth, designHeight);
			}
		}
	}
}
