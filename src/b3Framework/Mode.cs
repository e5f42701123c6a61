namespace b3Framework
{
	/// <summary>
	/// DebugMode turns on logging, test ads and the developer tools; LiveMode is the released game.
	/// </summary>
	public enum Mode
	{
		DebugMode,
		LiveMode
	}
}
