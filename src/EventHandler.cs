/// <summary>
/// The game's event type. Every event of the game passes no arguments; classes that need other
/// arguments nest their own EventHandler.
/// </summary>
public delegate void EventHandler();
