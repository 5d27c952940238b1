/// <summary>
/// Collectible books; each unlock is saved under a key holding the member's name.
/// </summary>
public enum BookType {
	kBlack = 0,
	kBlue,
	kGreen,
	kOrange,
}
