/*
 * Steps a horizontal NGUI scroll view one cell at a time from left and right arrow buttons. Start
 * finds the buttons, the sibling scroll view, its horizontal scroll bar and its grid, and caches
 * the panel and cell widths. A click only moves the target value sliderDesPos, and Update eases
 * the bar toward it each frame until the two match.
 */
using UnityEngine;

public class Arrow : MonoBehaviour
{
    public UIScrollView m_uiScrollView;
    private UIGrid m_grid;
    private UIProgressBar m_uiProgressBar;

    private float scrollViewWidth;
    private float cellWidth;

    private UIButton m_leftButton;
    private UIButton m_rightButton;

    void Start()
    {
        m_leftButton = transform.Find("LeftArrow").GetComponent<UIButton>();
        m_rightButton = transform.Find("RightArrow").GetComponent<UIButton>();

        m_leftButton.onClick.Add(new EventDelegate(this, "OnLeftSlider"));
        m_rightButton.onClick.Add(new EventDelegate(this, "OnRightSlider"));

        m_uiScrollView = transform.parent.GetComponentInChildren<UIScrollView>();
        m_uiProgressBar = m_uiScrollView.horizontalScrollBar;
        m_grid = m_uiScrollView.GetComponentInChildren<UIGrid>();
        
        scrollViewWidth = m_uiScrollView.GetComponent<UIPanel>().width;
        cellWidth = m_grid.cellWidth;
    }

    /// <summary>
    /// Starts true, so Update leaves the bar alone until the first arrow click; it is set back to
    /// true once the bar reaches the target.
    /// </summary>
    private bool isDone = true;

    void Update()
    {
        UpdateSlider();
    }

    private void UpdateSlider()
    {
        if (isDone)
        {
            return;
        }
        float _temp = m_uiProgressBar.value;
        if (Mathf.Approximately(_temp, sliderDesPos))
        {
            isDone = true;
        }
        if (!isDone)
        {
            // Uses unscaled delta time, so Time.timeScale does not slow the easing.
            m_uiProgressBar.value = NGUIMath.SpringLerp(_temp, sliderDesPos, 10, Time.unscaledDeltaTime);
        }
    }

    private float sliderDesPos;


    private void OnLeftSlider()
    {
        isDone = false;
        int _childCount = m_grid.transform.childCount;
        // The step is one cell as a fraction of the scrollable range: with cellWidth 100, 8
        // children and a 500-wide panel, 100 / (800 - 500) moves the target by a third. Clamping
        // keeps the target within 0..1.
        sliderDesPos -= cellWidth / (cellWidth * _childCount - scrollViewWidth);
        sliderDesPos = Mathf.Clamp01(sliderDesPos);
    }

    private void OnRightSlider()
    {
        isDone = false;
        int _childCount = m_grid.transform.childCount;
        sliderDesPos += cellWidth / (cellWidth * _childCount - scrollViewWidth);
        sliderDesPos = Mathf.Clamp01(sliderDesPos);
    }
}
