/// <summary>
/// The saved state of a level row; GameData stores it as its number.
/// </summary>
public enum LevelState { Locked, Unlocked, Watched };

/// <summary>
/// The states a level button shows, numbered as LevelState: Playable is saved as Watched.
/// </summary>
public enum LevelStateTK2D { Locked, Unlocked, Playable };
