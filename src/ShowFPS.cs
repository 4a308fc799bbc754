/*
 * Shows frames per second on this object's UILabel, counting frames and recomputing the rate about
 * once per second of real time.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowFPS : MonoBehaviour {
    private Text text;
    private UILabel fpslabel;
    double lastInterval;
    float frames;
    float updateInterval=1f;
    // Use this for initialization
    void Start () {
        fpslabel = GetComponent<UILabel>();
        lastInterval = Time.realtimeSinceStartup;
        frames = 0;
    }
	
    // Update is called once per frame
    void Update () {
        float time = Time.realtimeSinceStartup;
        ++frames;
        if (time > lastInterval + updateInterval)
        {
            // For example, 58 frames over 1.02 s gives 56.86, which is shown as 56.
            double fps = frames / (time - lastInterval);
            frames = 0;
            lastInterval = time;
            fpslabel.text = ((int)fps).ToString();
        }
    }
}
