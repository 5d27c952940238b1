/// <summary>
/// One potion per gem colour; keep the order of GemType (Controller.IsPotionUnlocked maps by value).
/// </summary>
public enum PotionType {
	kBlue = 0,
	kGreen,
	kRed,
	kPink,
}
