/// <summary>
/// One item per chest; keep the order of ChestType (Controller.IsOtherMagicItemUnlocked maps by
/// value).
/// </summary>
public enum OtherMagicItemType {
	kBlue = 0,
	kGreen,
	kRed,
	kWood,
}
