/// <summary>
/// These are the kinds a GenericTrigger can be given through setType, and none is its starting
/// value.
/// </summary>
public enum TriggerType { none, collectable, obstacle, movable, lights, environment, speed };
