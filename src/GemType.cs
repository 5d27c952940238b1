/// <summary>
/// Four gem colours numbered 0 to 3, starting at kBlue.
/// </summary>
public enum GemType {
	kBlue = 0,
	kGreen,
	kRed,
	kPink,
}
