/// <summary>
/// Message names shared by event classes and their handler attributes.
/// </summary>
public class EventConst
{
    public const string UPDATE_COIN = "UPDATE_COIN";
    public const string UPDATE_BUY = "UPDATE_BUY";
    public const string SHOW_HIDDEN_BLOCK = "SHOW_HIDDEN_BLOCK";
    public const string GAME_PAUSE = "GAME_PAUSE";
}
