using System.Collections;
using DYUnityLib;
using FormulaBase;
using UnityEngine;

namespace GameLogic
{
    /// <summary>
    /// The stage's music and its notes: runs the music clock (AudioManager's), brings each note's
    /// object in ahead of its time, passes a note that was not hit in its window on as a miss, and
    /// ends the stage once the last note is judged and the music has played on a little.
    /// Times: a note's tick is in hundredths of a second of music, as are its hit windows.
    /// </summary>
    public class GameMusic
    {
        /// <summary>
        /// Seconds before its time that a note's object comes in.
        /// </summary>
        public const decimal SHOW_AHEAD = 2m;

        /// <summary>
        /// Seconds the music plays on after the last note before the stage ends.
        /// </summary>
        public const decimal END_DELAY = 1m;

        private bool running;

        private int nextShow;

        private bool[] judged = new bool[0];

        public bool IsRunning()
        {
            return running;
        }

        /// <summary>
        /// Readies the notes of the stage just entered; the music has not started.
        /// </summary>
        public void Reset()
        {
            running = false;
            nextShow = 0;
            ArrayList data = StageBattleComponent.Instance.GetMusicData();
            judged = new bool[data == null ? 0 : data.Count];
        }

        public void Run()
        {
            if (running)
            {
                return;
            }
            running = true;
            // The pet's skill started with the fight (FIGHT_START): its hit points come in now.
            BattleRoleAttributeComponent.Instance.AddSkillHp();
            if (FightMenuPanel.Instance != null)
            {
                FightMenuPanel.Instance.refleashHP();
            }
            FixUpdateTimer.ResumeTimer();
            AudioManager.Instance.PlayBackGroundMusic();
            Debug.Log("GameMusic>> run, notes " + judged.Length);
        }

        public void Stop()
        {
            running = false;
            if (AudioManager.Instance != null)
            {
                AudioManager.Instance.StopBackGroundMusic();
            }
        }

        /// <summary>
        /// After a revive the notes that came while the girl was down are let go: those due within
        /// their window of now are counted as judged and their objects removed.
        /// </summary>
        public void AfterRevived()
        {
            ArrayList data = StageBattleComponent.Instance.GetMusicData();
            decimal now = GetMusicTime();
            for (int i = 0; i < nextShow && i < judged.Length; i++)
            {
                if (judged[i])
                {
                    continue;
                }
                MusicData md = (MusicData)data[i];
                if (TimeOf(md) > now + WindowOf(md))
                {
                    continue;
                }
                judged[i] = true;
                GameObject obj = EnemyManager.Instance.GetObj(i);
                if (obj != null)
                {
                    Object.Destroy(obj);
                }
            }
        }

        /// <summary>
        /// Moves one note to another tick (the debug board's tick input).
        /// </summary>
        public void SetMusicTickOfData(int idx, decimal tick)
        {
            ArrayList data = StageBattleComponent.Instance.GetMusicData();
            if (data == null || idx < 0 || idx >= data.Count)
            {
                return;
            }
            MusicData md = (MusicData)data[idx];
            md.tick = tick;
            data[idx] = md;
        }

        /// <summary>
        /// Seconds of music played.
        /// </summary>
        public decimal GetMusicTime()
        {
            if (AudioManager.Instance == null)
            {
                return 0m;
            }
            return decimal.Round((decimal)AudioManager.Instance.GetBackGroundMusicTime(), 4);
        }

        /// <summary>
        /// The note's time in seconds of music.
        /// </summary>
        public static decimal TimeOf(MusicData md)
        {
            return md.tick / 100m;
        }

        /// <summary>
        /// Seconds on either side of the note's time in which a press hits it.
        /// </summary>
        public static decimal WindowOf(MusicData md)
        {
            return md.nodeData == null ? 0m : md.nodeData.hitRangeAll / 100m;
        }

        public bool IsJudged(int idx)
        {
            return idx < 0 || idx >= judged.Length || judged[idx];
        }

        public void SetJudged(int idx)
        {
            if (idx >= 0 && idx < judged.Length)
            {
                judged[idx] = true;
            }
        }

        /// <summary>
        /// The notes whose objects are in: indexes below this.
        /// </summary>
        public int GetShownCount()
        {
            return nextShow;
        }

        /// <summary>
        /// One frame of the stage: called by GameSceneManager while the battle runs.
        /// </summary>
        public void Step()
        {
            if (!running || FixUpdateTimer.IsPausing())
            {
                return;
            }
            ArrayList data = StageBattleComponent.Instance.GetMusicData();
            if (data == null)
            {
                return;
            }
            decimal now = GetMusicTime();

            while (nextShow < data.Count)
            {
                MusicData md = (MusicData)data[nextShow];
                if (TimeOf(md) - SHOW_AHEAD > now)
                {
                    break;
                }
                int idx = nextShow;
                nextShow++;
                GameSceneManager.Instance.CreateNode(idx);
            }

            for (int i = 0; i < nextShow; i++)
            {
                if (judged[i])
                {
                    continue;
                }
                MusicData md = (MusicData)data[i];
                if (now <= TimeOf(md) + WindowOf(md))
                {
                    continue;
                }
                judged[i] = true;
                GameSceneManager.Instance.MissNode(i);
                if (!running)
                {
                    return;
                }
            }

            if (nextShow < data.Count)
            {
                return;
            }
            decimal end = 0m;
            for (int i = 0; i < data.Count; i++)
            {
                if (!judged[i])
                {
                    return;
                }
                MusicData md = (MusicData)data[i];
                if (TimeOf(md) + WindowOf(md) > end)
                {
                    end = TimeOf(md) + WindowOf(md);
                }
            }
            if (now < end + END_DELAY || now < (decimal)AudioManager.Instance.GetCurrentMusicLength())
            {
                return;
            }
            running = false;
            StageBattleComponent.Instance.OnMusicEnd();
        }
    }
}
