/// <summary>
/// Sounds and music GameSoundPrefab plays; NON is none.
/// </summary>
public enum ESound
{
    NON,
    BRICK_BREAK,
    CANNON_FIRE,
    COIN,
    DAP_DAU_KO_VO_GACH,
    ENEMY_DIE,
    ENEMY_SHOOT,
    GAMEOVER,
    GAMEWIN,
    HOME_REWARD_END,
    HOME_REWARD_PIN,
    ITEM_SHOW,
    JUMP,
    KEO_CO,
    MILESTONE,
    MUSIC_GAME,
    MUSIC_GAME_1,
    PAUSE,
    PLAYER_DIE,
    PLAYER_SHOOT,
    SNOWMAN,
    STAR_1,
    STAR_2,
    STAR_3,
    TO_BIG,
    TO_SMALL
}
