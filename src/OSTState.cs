/// <summary>
/// The steps of the on-screen objective text, in the order TextDisplay runs them.
/// </summary>
public enum OSTState { idle, delay, fadein, onscreen, fadeout };
