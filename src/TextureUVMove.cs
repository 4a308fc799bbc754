/*
 * Scrolls this object's UITexture diagonally by shifting its UV rect each frame.
 */
using UnityEngine;

public class TextureUVMove : MonoBehaviour {
	//纹理的UV移动速度
	public float _Speed;
	private UITexture m_texture;
	public UI2DSprite m_sprite;
	public Material _ScrollMaterial;
	// Use this for initialization
	void Start () {
		m_texture = GetComponent<UITexture> ();
	}

	void Update()
	{
		Rect newUV = m_texture.uvRect;
		// The step is per frame: speed 1 moves x up and y down by 0.01 each frame.
		newUV.x += _Speed * 0.01f;
		newUV.y -= _Speed * 0.01f;
		m_texture.uvRect = newUV;
	}
}
