/// <summary>
/// Four restart choices; kNone is 0, so an unset field holds kNone.
/// </summary>
public enum RestartType {
	kNone = 0,
	kOffline,
	kBattles,
	kMoreGames,
}
