/// <summary>
/// Collectible chests; KeyType and OtherMagicItemType are cast onto these values, so order matters.
/// </summary>
public enum ChestType {
	kBlue = 0,
	kGreen,
	kRed,
	kWood,
}
