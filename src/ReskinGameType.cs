/// <summary>
/// A member's name is its Resources folder prefix, e.g. "kDragon/Player".
/// </summary>
public enum ReskinGameType {
	kDragon = 0,
}
