namespace TELRINIA.Utility
{
    // Ticker line lifetime: Normal repeats for ever, Loop repeats loopTime times, Forever is shown
    // once by the current ticker.
    public enum LifeCycle
    {
        Normal,
        Loop,
        Forever
    }

    // Normal = white text, Alert = red, Event = highlight colour and clickable.
    public enum BroadcastType
    {
        Normal,
        Alert,
        Event
    }

    // Cast from the server's "priority" int.
    public enum BroadcastPriority
    {
        Normal = 0,
        Immediately = 1
    }

    // Waiting = bundle not available, Ready = cached, Update = must be downloaded first.
    public enum MiniGameStatus
    {
        Waiting,
        Ready,
        Update
    }

    public enum MiniGameType
    {
        TaiXiu,
        BaCay,
        Poker,
        CaoThap,
        MiniSlot
    }
}
