/// <summary>
/// The two states play can be in: running or paused.
/// </summary>
public enum GameState { running, paused };
