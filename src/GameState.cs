public enum GameState
{
    READY,
    PLAY,
    PAUSE,
    WIN,
    GAME_OVER
}
