namespace GameLogic
{
    /// <summary>
    /// The battle's global state: the stage being played.
    /// </summary>
    public static class GameGlobal
    {
        public static uint CurBattleId;

        public static int CurBattleLevel;

        // Settings panel switches; both start on.
        public static bool GameMusicState = true;

        public static bool GameSoundState = true;
    }
}
