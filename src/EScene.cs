/// <summary>
/// Scenes MySceneManager changes to; the scene name is the value without underscores.
/// </summary>
public enum EScene
{
    HOME,
    SELECT_LEVEL,
    GAME
}
