using UnityEngine;

namespace GameLogic
{
    /// <summary>
    /// The battle's global state: the stage being played, its costs, the sound switches, and the three
    /// parts of the battle: the music that brings the notes, the player's presses and the misses.
    /// </summary>
    public static class GameGlobal
    {
        private const string MUSIC_STATE_KEY = "GameMusicState";
        private const string SOUND_STATE_KEY = "GameSoundState";

        public static bool IS_DEBUG = false;

        /// <summary>
        /// Diamonds that a revive costs.
        /// </summary>
        public static int reviveDiamond = 30;

        /// <summary>
        /// Stamina that one play of a stage costs.
        /// </summary>
        public static int GamePhysicalCount = 5;

        public static uint CurBattleId;

        public static int CurBattleLevel;

        public static GameMusic gGameMusic = new GameMusic();

        public static GameTouchPlay gGameTouchPlay = new GameTouchPlay();

        public static GameMissPlay gGameMissPlay = new GameMissPlay();

        /// <summary>
        /// Background music on or off, kept in the player's settings.
        /// </summary>
        public static bool GameMusicState
        {
            get { return PlayerPrefs.GetInt(MUSIC_STATE_KEY, 1) == 1; }
            set { PlayerPrefs.SetInt(MUSIC_STATE_KEY, value ? 1 : 0); }
        }

        /// <summary>
        /// Sound effects on or off, kept in the player's settings.
        /// </summary>
        public static bool GameSoundState
        {
            get { return PlayerPrefs.GetInt(SOUND_STATE_KEY, 1) == 1; }
            set { PlayerPrefs.SetInt(SOUND_STATE_KEY, value ? 1 : 0); }
        }
    }
}
