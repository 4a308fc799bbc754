/*
 * A lazily created singleton that shifts UI x positions for the screen width while isIphone is
 * true. LEFT or RIGHT moves x by half the screen width scaled to a 750-unit height, minus 667;
 * CENTER returns the position unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPositionController {

    private bool isIphone = true;

    public static UIPositionController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new UIPositionController();
            }
            return instance;
        }
    }
    private static  UIPositionController instance = null;
    /// <summary>
    /// 自动调整UI位置.
    /// </summary>
    /// <param name="canvas"> UI父窗体 </param>
    /// <param name="currentPosition"> 预设位置 </param>
    /// <param name="horizontal"> 横向对齐方式 </param>
    /// <param name="vertical"> 竖向对齐方式 </param>
    /// <returns></returns>
    public Vector3 AutoFitPosition(Transform transform, GameObject canvas, Vector3 currentPosition, HorizontalType horizontal = HorizontalType.CENTER, VerticalType vertical = VerticalType.CENTER){
        CanvasScaler canvasScaler = canvas.GetComponent<CanvasScaler>();

        if (isIphone)
        {
            int iphoneWidth = Screen.width/2;
            // On a 1334x750 screen, 667*1 cancels 667, so there is no shift. At 2436x1125,
            // 1218*(750/1125) is about 812, so LEFT moves x about 145 left and RIGHT about 145
            // right.
            float rate = 750f/Screen.height;
            if (horizontal == HorizontalType.LEFT)
            {
                currentPosition = new Vector3(currentPosition.x - iphoneWidth*rate + 667f,currentPosition.y,currentPosition.z);

                
            }
            else if (horizontal == HorizontalType.RIGHT)
            {
                currentPosition = new Vector3(currentPosition.x + iphoneWidth*rate - 667f,currentPosition.y,currentPosition.z);
            }
           
            return currentPosition;
        }

    
        // Otherwise the scaler matches width only, and the position is returned unchanged.
        canvasScaler.matchWidthOrHeight = 0f;
        
        return currentPosition;
    }
}
