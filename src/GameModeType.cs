/// <summary>
/// kOffline is the default value.
/// </summary>
public enum GameModeType {
	kOffline = 0,
	kOnline,
}
