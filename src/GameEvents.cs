/*
 * Event message classes, each bound to its EventConst name by attribute; only GamePauseEvent
 * carries data, a pause flag.
 */
using UnityEngine;

//UPDATE_COIN
[Event(EventConst.UPDATE_COIN)]
public class UpdateCoinEvent : BaseEvent
{
}

//UPDATE_BUY
[Event(EventConst.UPDATE_BUY)]
public class UpdateBuyEvent : BaseEvent
{
}

//SHOW_HIDDEN_BLOCK
[Event(EventConst.SHOW_HIDDEN_BLOCK)]
public class ShowHiddenBlockEvent : BaseEvent
{
}

//GAME_PAUSE
[Event(EventConst.GAME_PAUSE)]
public class GamePauseEvent : BaseEvent
{
    public bool pause;

    public GamePauseEvent(bool pause)
    {
        this.pause = pause;
    }
}
