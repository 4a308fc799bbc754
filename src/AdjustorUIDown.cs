/*
 * Moves this object down by a fifth of the 1136 reference width, scaled by screen height over
 * width and clamped to at most half of 640. For example, on 1920x1080, -1136*1080/1920*0.2 gives
 * about -127.8.
 */
using UnityEngine;

public class AdjustorUIDown : MonoBehaviour
{
    private float _width = 1136;
    private float _height = 640;

    // Use this for initialization
    void Start()
    {

        UIRoot _ourUIRoot = FindObjectOfType<UIRoot>();

        if (_ourUIRoot != null)
        {
            //当前宽度
            float _nowWidth = -_width * Screen.height / Screen.width * 0.2f;
            _nowWidth = Mathf.Clamp(_nowWidth, -_height * 0.5f, 0);
            //初始化基础宽度 * 当前高度 / 当前宽度     
            transform.localPosition = Vector3.up * _nowWidth;
        }

    }

}
