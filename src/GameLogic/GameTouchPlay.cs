using System.Collections;
using FormulaBase;
using UnityEngine;

namespace GameLogic
{
    /// <summary>
    /// The player's presses: a press hits the earliest note whose window holds the music time and is
    /// judged by how far from the note's time it came (perfect, great or cool); the result is scored,
    /// counted, shown and handed to the note's controller. On the teaching stage a locked beat (a
    /// press on a note) or jump (a press on no note) is not taken.
    /// Result codes: 1 miss, 2 cool, 3 great, 4 perfect.
    /// </summary>
    public class GameTouchPlay
    {
        public const uint RESULT_MISS = 1;
        public const uint RESULT_COOL = 2;
        public const uint RESULT_GREAT = 3;
        public const uint RESULT_PERFECT = 4;

        private static readonly int[] SCORES = { 0, 0, 20, 50, 100 };

        private bool pressing;

        private bool punch;

        private int combo;

        private decimal invincibleUntil;

        public void Reset()
        {
            pressing = false;
            punch = false;
            combo = 0;
            invincibleUntil = 0m;
        }

        public bool IsPressing()
        {
            return pressing;
        }

        public bool IsPunch()
        {
            return punch;
        }

        /// <summary>
        /// Seconds from now in which a note passing the girl does not take the held press away.
        /// </summary>
        public void SetInvincibleTime(decimal seconds)
        {
            invincibleUntil = GameGlobal.gGameMusic.GetMusicTime() + seconds;
        }

        public bool IsInvincible()
        {
            return GameGlobal.gGameMusic.GetMusicTime() < invincibleUntil;
        }

        public int GetCombo()
        {
            return combo;
        }

        public void BreakCombo()
        {
            combo = 0;
            if (EffectManager.Instance != null)
            {
                EffectManager.Instance.ShowCombo(0, false);
            }
        }

        /// <summary>
        /// The press state of this frame, from TouchControlCenter: down is a new press.
        /// </summary>
        public void SetTouchState(bool down, bool held)
        {
            pressing = held;
            punch = down || (punch && held);
            if (down)
            {
                Touch();
            }
        }

        /// <summary>
        /// A press: judges the note it hits, if any.
        /// </summary>
        public void Touch()
        {
            if (!GameGlobal.gGameMusic.IsRunning())
            {
                return;
            }
            ArrayList data = StageBattleComponent.Instance.GetMusicData();
            decimal now = GameGlobal.gGameMusic.GetMusicTime();
            int shown = GameGlobal.gGameMusic.GetShownCount();
            for (int i = 0; i < shown; i++)
            {
                if (GameGlobal.gGameMusic.IsJudged(i))
                {
                    continue;
                }
                MusicData md = (MusicData)data[i];
                decimal distance = now - GameMusic.TimeOf(md);
                if (distance < 0m)
                {
                    distance = -distance;
                }
                if (distance > GameMusic.WindowOf(md))
                {
                    continue;
                }
                if (StageTeachComponent.Instance.IsBeatLock())
                {
                    Debug.Log("GameTouchPlay>> press at " + now + " not taken: the beat is locked");
                    return;
                }
                uint result = Judge(md.nodeData, distance);
                if (result == RESULT_GREAT && SkillProperty.isGREATToPerfec)
                {
                    result = RESULT_PERFECT;
                    EventProtocol.dispatcher.dispatchEvent(new UEvent(EventName.FIGHT_GREAT_TO_PERFEC, i), this);
                }
                GameGlobal.gGameMusic.SetJudged(i);
                TouchResult(i, result, md.nodeData.actType);
                PlayComboPhaser(result, false);
                ShowPlayResult(i, (uint)md.nodeData.actType, result);
                PlaySuccessed(i, result);
                return;
            }
            if (StageTeachComponent.Instance.IsJumpLock())
            {
                Debug.Log("GameTouchPlay>> press at " + now + " not taken: the jump is locked");
                return;
            }
            Debug.Log("GameTouchPlay>> press at " + now + " hits no note");
        }

        /// <summary>
        /// The result of a press this many seconds from the note's time.
        /// </summary>
        public static uint Judge(NodeConfigData node, decimal distance)
        {
            decimal perfect = node.hitRange1 / 100m;
            decimal great = (node.hitRange1 + node.hitRange2) / 100m;
            if (distance <= perfect)
            {
                return RESULT_PERFECT;
            }
            if (distance <= great)
            {
                return RESULT_GREAT;
            }
            return RESULT_COOL;
        }

        /// <summary>
        /// Scores and counts a hit: the score (times the score addition), the hit, and the girl's
        /// label, which counts perfect, great and cool in GameKernel.
        /// </summary>
        public void TouchResult(int idx, uint result, int actType)
        {
            if (result < RESULT_COOL || result > RESULT_PERFECT)
            {
                return;
            }
            int score = Mathf.RoundToInt(SCORES[result] * GameKernel.Instance.scoreAddition * (float)SkillProperty.addScorePercent);
            if (ForeverBuffDelegateManager.Instance.ScoreAdditionForeverBuffHandle != null)
            {
                score = ForeverBuffDelegateManager.Instance.ScoreAdditionForeverBuffHandle(score);
            }
            // A score bottle's timed buff multiplies the hit's score while it lasts.
            if (TimingBuffDelegateManager.Instance.ScoreAdditionTimingBuffHandle != null)
            {
                score = TimingBuffDelegateManager.Instance.ScoreAdditionTimingBuffHandle(score);
            }
            GameKernel.Instance.AddWholeScore(score);
            GameKernel.Instance.AddWholeHit(1);
            int perfects = GameKernel.Instance.GetWholePerfect();
            if (CharBehaviour.GirlInstance != null)
            {
                CharBehaviour.GirlInstance.ShowLabel(result);
            }
            // The label counted a perfect (an attack bottle's buff raises a great to one): the
            // fever gauge fills.
            if (GameKernel.Instance.GetWholePerfect() > perfects)
            {
                EventProtocol.dispatcher.dispatchEvent(new UEvent(EventName.FIGHT_PERFEC, null), this);
            }
        }

        /// <summary>
        /// Carries the combo on: a hit adds one (FIGHT_COMBO tells the new run), and the longest run is
        /// kept as the max combo.
        /// </summary>
        public void PlayComboPhaser(uint result, bool isPressing)
        {
            if (result < RESULT_COOL)
            {
                BreakCombo();
                return;
            }
            combo++;
            // The pet's combo skill listens for the run (it heals on every tenth).
            EventProtocol.dispatcher.dispatchEvent(new UEvent(EventName.FIGHT_COMBO, combo), this);
            GameKernel.Instance.AddWholeCombo(1);
            if (combo > GameKernel.Instance.GetMaxCombo())
            {
                GameKernel.Instance.SetMaxCombo(combo);
            }
            if (EffectManager.Instance != null)
            {
                EffectManager.Instance.ShowCombo(combo);
            }
        }

        /// <summary>
        /// The note was hit: its controller takes the attack and the girl attacks.
        /// </summary>
        public void PlaySuccessed(int idx, uint result)
        {
            GameObject obj = EnemyManager.Instance.GetObj(idx);
            BaseEnemyObjectController controller = obj == null ? null : obj.GetComponent<BaseEnemyObjectController>();
            if (controller != null)
            {
                controller.OnControllerAttacked((int)result, true);
            }
            GirlManager.Instance.AttacksWithoutExchange(0, "attack");
        }

        /// <summary>
        /// Shows the result of a hit on the fight menu, and the hit effect of the player's instrument
        /// for a great or a perfect.
        /// </summary>
        public void ShowPlayResult(int idx, uint actType, uint result)
        {
            Debug.Log("GameTouchPlay>> note " + idx + " result " + result);
            if (FightMenuPanel.Instance != null)
            {
                FightMenuPanel.Instance.ShowPlayResult(result);
            }
            if (result >= RESULT_GREAT && EffectManager.Instance != null)
            {
                EffectManager.Instance.ShowPlayResult(result);
            }
        }
    }
}
