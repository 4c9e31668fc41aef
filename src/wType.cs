/// <summary>
/// A bot's gun: the name is its prefix in Settings/Weapons, the value the id ObjectPools.DropWeapon drops.
/// </summary>
public enum wType {
	Usp,
	Colt,
	Mp5,
	Tompson,
	Spas12,
	DoubleGun
}
