namespace GameLogic
{
    /// <summary>
    /// The battle's global state: the stage being played, its costs, the sound switches, and the three
    /// parts of the battle: the music that brings the notes, the player's presses and the misses.
    /// </summary>
    public static class GameGlobal
    {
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

        // Settings panel switches; both start on.
        public static bool GameMusicState = true;

        public static bool GameSoundState = true;
    }
}
