/*
 * Shows or hides two press-success effects under this object; Start finds the press_succeed_fx
 * child and hides both.
 */
using UnityEngine;

public class ParticleManager : MonoBehaviour {

    private Transform current;
    private ParticleSystem pressBoss;
    private GameObject pressGirl;

	void Start () {
        current = transform;
        pressGirl = current.Find("press_succeed_fx").gameObject;
        ShowPressBoss(false);
        ShowPressGirl(false);
    }

    public void ShowPressBoss(bool isShow)
    {
        if (pressBoss == null)
        {
            return;
        }

        pressBoss.gameObject.SetActive(isShow);
        if (isShow)
        {
            // Stop and Clear discard live particles so each show starts fresh.
            pressBoss.Stop();
            pressBoss.Clear();
            pressBoss.Play();
        }
    }

    public void ShowPressGirl(bool isShow)
    {
        if (pressGirl == null)
        {
            return;
        }

        pressGirl.SetActive(isShow);
        Animator animator = pressGirl.GetComponent<Animator>();

        // Runs on hide as well; the animator is reset and replayed from the press_succeed_fx state
        // so each show starts the clip from the top.
        animator.Stop();
        animator.Rebind();
        animator.Play("press_succeed_fx");
    }
}
