/*
 * Drives a fever mode from the running perfect-hit total. Each FIGHT_PERFEC event fills the slider
 * toward a threshold 50 perfects ahead. Passing that threshold makes StartFerver show this object,
 * play the effect and set SkillProperty.isAllToJUMPOVER. While the object is shown, Update drains
 * the slider over 7 seconds and plays an exit animation. At 10 seconds it calls reseat to hide
 * everything and move the threshold.
 */
using UnityEngine;

public class FerverPlayerLife : MonoBehaviour {

    int maxCombo = 50;
    /// <summary>
    /// The absolute total that must be exceeded. reseat sets it to the current total plus maxCombo,
    /// so 120 perfects give 170.
    /// </summary>
    int nextCombo;
    bool isFerver = true;

    float dt;
    float maxDt;
    /// <summary>
    /// Fever length in seconds; the later timings in Update are offsets past it.
    /// </summary>
    float maxTime = 7f;

    public GameObject ferver_bg_S;

    private UISlider progressSlider;
    private ParticleSystem ferverEffect;


    void Awake()
    {
        ferverEffect = FightMenuPanel.Instance.ferverEffect;
        ferverEffect.gameObject.SetActive(false);

        progressSlider = FightMenuPanel.Instance.m_UI_FerverPlayerLife.transform.Find("progressBar").GetComponent<UISlider>();

        this.gameObject.SetActive(false);
        // The object stays hidden from Awake on, so Update only runs after StartFerver shows it.
        // The listener added next still fires while the object is hidden.
        reseat();

        EventProtocol.dispatcher.addEventListener (EventName.FIGHT_PERFEC, EventHandle);
    }



    private void reseat()
    {
        isFerver = false;
        dt = 0;
        maxDt = 0;
        nextCombo = GameKernel.Instance.GetWholePerfect() + maxCombo;
        SkillProperty.isAllToJUMPOVER = false;
        progressSlider.value = 0f;

        ferverEffect.gameObject.SetActive(false);
        ferverEffect.Stop();
    }

    public void OnDestroy(){
        EventProtocol.dispatcher.removeEventListener(EventName.FIGHT_PERFEC, EventHandle);//解绑
	}



    private void EventHandle(UEvent uEvent)
    {
        if (isFerver)
        {
            return;
        }

        string type = uEvent.eventType;
        if (type == EventName.FIGHT_PERFEC)
        {
            float curPerfect = System.Convert.ToSingle(GameKernel.Instance.GetWholePerfect());
            // Example: with nextCombo 170 and 145 perfects, the fill is 1 - 25/50 = 0.5.
            float per = System.Convert.ToSingle(Mathf.Abs(nextCombo - curPerfect) / maxCombo);
            per = 1 - per;
            if (per > 1)
            {
                per = 1;
            }
            else if (per < 0)
            {
                per = 0;
            }
            if (progressSlider != null)
            {
                progressSlider.value = per;
            }

            // The test is strictly greater: at 170 perfects the slider is full, but fever starts
            // only at the 171st.
            if (curPerfect > nextCombo)
            {
                progressSlider.value = 1;
                StartFerver();
            }
        }
    }

    private void StartFerver()
    {
        isFerver = true;
        ferverEffect.gameObject.SetActive(true);
        ferverEffect.Play();

        if (this.gameObject != null)
        {
            this.gameObject.SetActive(true);
        }
        else
        {
            return;
        }

        dt = 0;
        maxDt = 0;
        SkillProperty.isAllToJUMPOVER = true;
        if (ferver_bg_S)
        {
            Animator animator = ferver_bg_S.GetComponent<Animator>();
            animator.Play("come_in");
        }

    }

    // Update is called once per frame
    void Update()
    {
        if (this.gameObject == null)
        {
            return;
        }

        // A revival countdown discards both the build-up progress and any active fever, and
        // restarts the threshold from the current total.
        if(DownCounterController.IsRevivalDownCount)
        {
            Debug.LogError("暂停中 >> timeScale:" + Time.timeScale);
            if (!isFerver)
            {
                reseat();
                this.gameObject.SetActive(false);
            }
            else
            {
                reseat();
                this.gameObject.SetActive(false);
            }
            return;
        }


        if (isFerver)
        {
            dt += Time.deltaTime;

            maxDt += Time.deltaTime;
            // The fill drains linearly: after 3.5 s of fever it is (7 - 3.5) / 7 = 0.5.
            float per = (maxTime - maxDt) / maxTime;
            if (per > 1)
            {
                per = 1;
            }
            else if (per < 0)
            {
                per = 0;
            }
            if (progressSlider != null)
            {
                progressSlider.value = per;
            }

            // This is true on every frame from 7.1 to 7.5 s, so the exit animation restarts on
            // each of those frames.
            if (maxDt >= maxTime + 0.1f && maxDt < maxTime + 0.5f)
            {
                Animator anim = ferver_bg_S.GetComponent<Animator>();
                anim.Play("fever_outside");
            }
            if (maxDt > maxTime + 3f)
            {
                reseat();
                this.gameObject.SetActive(false);
            }
        }
    }
}
