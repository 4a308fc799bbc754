using UnityEngine;

public class DownCounterController : MonoBehaviour {
    public delegate void DownCountFinishedDelegate();
    public delegate void DownCountStartedDelegate();
    [HideInInspector]
    public float delayTime = 0.5f;
    [HideInInspector]
    public float repeatTime = 1f;
    public DownCountFinishedDelegate DownCountFinishedDelegateHandle;
    public DownCountStartedDelegate DownCountStartedDelegateHandle;
    private float time = 5.5f;
    private  float timepoint;
    UILabel m_DownCountLabel;
    bool isActive;
    public static bool IsRevivalDownCount;

    /// <summary>
    /// This replaces any earlier callbacks. They must be set before SetActive(true), because
    /// OnEnable fires the start callback.
    /// </summary>
    public void ActiveDownCounter(DownCountStartedDelegate e1 = null, DownCountFinishedDelegate e2 = null)
    {
        DownCountStartedDelegateHandle = null;
        DownCountStartedDelegateHandle += e1;
        DownCountFinishedDelegateHandle = null;
        DownCountFinishedDelegateHandle += e2;
        this.gameObject.SetActive(true);
    }

    void OnEnable()
    {
        if (DownCountStartedDelegateHandle != null)
            DownCountStartedDelegateHandle();
        isActive = true;
        // Real time is not scaled by Time.timeScale, so the revival count keeps running while the
        // game is paused.
        timepoint = Time.realtimeSinceStartup;
        time = 5f;
        InvokeRepeating("StartDownCounter", delayTime, repeatTime);
    }

	void Start () 
    {
        m_DownCountLabel = GetComponent<UILabel>();
        m_DownCountLabel.text = string.Empty;
	}

	// Update is called once per frame
	void Update () 
    {
        if (!isActive) return;

        if (time < 0.5f)
        {
            m_DownCountLabel.gameObject.SetActive(false);
        }
        else if (IsRevivalDownCount)
        {
            time = Time.realtimeSinceStartup - timepoint;
            // For example, after 1.5 s elapsed the remaining time is 2.5, which shows "2". Below 1
            // the label is blank.
            time = 4 - time;
            m_DownCountLabel.text = time >= 1 ? ((int)time).ToString() : string.Empty;
        }
        else
        {
            time -= Time.deltaTime * 1;
            m_DownCountLabel.text = string.Empty;
        }
	}

    void StartDownCounter()
    {
        if (!isActive) return;
        if (time == 0)
        {
            CancelInvoke("StartDownCounter");
            m_DownCountLabel.gameObject.SetActive(false);
        }
        else
            time--;
    }

    /// <summary>
    /// The finish callback runs on any disable, not only when the count ends; the repeat that
    /// OnEnable started ends here. The revival flag is cleared here, so the next run is a plain
    /// count unless the flag is set again.
    /// </summary>
    void OnDisable()
    {
        CancelInvoke("StartDownCounter");
        if (DownCountFinishedDelegateHandle != null)
            DownCountFinishedDelegateHandle();
        isActive = false;
        IsRevivalDownCount = false;
    }
}
