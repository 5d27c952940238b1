/// <summary>
/// Kinds of spell, valued 0 to 7 in declaration order.
/// </summary>
public enum MagicType {
	kInvincibility = 0,
	kIceBall,
	kFireball,
	kLightening,
	kHealth,
	kPoison,
	kPlasma,
	kSuper,
}
