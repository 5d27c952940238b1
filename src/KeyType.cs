/// <summary>
/// One key per chest; keep the order of ChestType (Controller.IsKeyUnlocked maps by value).
/// </summary>
public enum KeyType {
	kBlue = 0,
	kGreen,
	kRed,
	kWood,
}
