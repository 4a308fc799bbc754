using UnityEngine;

namespace GameLogic
{
    /// <summary>
    /// The boss the notes come from: plays its animations (hurt, long-note end, a note's hit animation).
    /// </summary>
    public class Boss
    {
        private static Boss instance = null;

        public static Boss Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Boss();
                }
                return instance;
            }
        }

        private string currentAnimation;

        public string GetCurrentAnimation()
        {
            return currentAnimation;
        }

        public void Play(string anim)
        {
            currentAnimation = anim;
            GameObject boss = GameObject.Find("Boss");
            if (boss != null)
            {
                SpineActionController.Play(anim, boss);
            }
        }
    }
}
