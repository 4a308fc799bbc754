using UnityEngine;

public class LoginScence : MonoBehaviour {
	private TweenAlpha m_Alpha;//按钮的闪烁
	// Use this for initialization
	void Start () {
	} 
	//切换关卡
	public void LoadLevel()
	{
		// Loads the scene at build index 1 in the build settings.
		Application.LoadLevel(1);
	}
	// Update is called once per frame
	void Update () {
		
	}
}
