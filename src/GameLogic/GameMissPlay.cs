using FormulaBase;
using UnityEngine;

namespace GameLogic
{
    /// <summary>
    /// Notes that pass the girl: a miss breaks the combo, counts in GameKernel and takes hit points,
    /// unless the girl is invincible for the moment.
    /// </summary>
    public class GameMissPlay
    {
        /// <summary>
        /// Hit points a miss takes.
        /// </summary>
        public const int MISS_DAMAGE = 10;

        private decimal invincibleUntil;

        public void Reset()
        {
            invincibleUntil = 0m;
        }

        /// <summary>
        /// Seconds from now in which misses do not hurt.
        /// </summary>
        public void SetInvincibleTime(decimal seconds)
        {
            invincibleUntil = GameGlobal.gGameMusic.GetMusicTime() + seconds;
        }

        /// <summary>
        /// The note idx passed unhit. False while invincible (nothing counted) or when the pet's skill
        /// turns misses into perfects; else the miss is counted, the girl loses hit points, and the
        /// stage fails when she is down.
        /// </summary>
        public bool MissResult(int idx)
        {
            if (SkillProperty.isMissToPerfec)
            {
                // The pet's skill takes the note as a perfect hit.
                EventProtocol.dispatcher.dispatchEvent(new UEvent(EventName.FIGHT_MISS_TO_PERFEC, idx), this);
                GameGlobal.gGameTouchPlay.TouchResult(idx, GameTouchPlay.RESULT_PERFECT, 0);
                GameGlobal.gGameTouchPlay.PlayComboPhaser(GameTouchPlay.RESULT_PERFECT, false);
                return false;
            }
            GameGlobal.gGameTouchPlay.BreakCombo();
            if (GameGlobal.gGameMusic.GetMusicTime() < invincibleUntil)
            {
                return false;
            }
            GameKernel.Instance.AddWholeMiss(1);
            BattleRoleAttributeComponent.Instance.AddHp(-MISS_DAMAGE);
            if (FightMenuPanel.Instance != null)
            {
                FightMenuPanel.Instance.refleashHP();
            }
            Debug.Log("GameMissPlay>> note " + idx + " missed, hp " + BattleRoleAttributeComponent.Instance.GetHp());
            if (BattleRoleAttributeComponent.Instance.IsDead())
            {
                StageBattleComponent.Instance.OnRoleDead();
            }
            return true;
        }
    }
}
