/*
 * Floating text: TextInit sets the label and starts its fade and move tweens, and Update destroys
 * the object once timer reaches 3.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LabelText : MonoBehaviour
{
    TweenAlpha textAlpha;

    TweenPosition textPosition;

    UILabel texLabel;

    float timer;

    void Awake()
    {
        textAlpha = GetComponent<TweenAlpha>();
        textPosition = GetComponent<TweenPosition>();
        texLabel = GetComponent<UILabel>();
    }

    void Update()
    {
        // Fixed step per frame, so 3 / 0.02 means destruction after 150 frames.
        timer += 0.02f;
        if (timer >= 3)
        {
            Destroy(this.gameObject);
        }
    }

    public void TextInit(string str)
    {
        texLabel.text = str;
        textAlpha.PlayForward();
        textPosition.PlayForward();
    }
}
