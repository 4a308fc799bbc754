using UnityEngine;

namespace GameLogic
{
    /// <summary>
    /// The battle's attack effects: the girl being hit, the held-press girl and boss effects and the
    /// radial blur of a long press.
    /// </summary>
    public class Attacks
    {
        public static Attacks AttacksInstance = new Attacks();

        private bool pressGirl;

        private bool pressBossEffect;

        private bool radialBlur;

        public void BeAttacked()
        {
            Debug.Log("Attacks>> the girl is hit");
        }

        public void ShowPressGirl(bool show)
        {
            pressGirl = show;
        }

        public void ShowPressBossEffect(bool show)
        {
            pressBossEffect = show;
        }

        public void ShowRadialBlur(bool show)
        {
            radialBlur = show;
        }
    }
}
