/// <summary>
/// Left by the script compiler: the void, parameterless delegate type of WeaponController's actions.
/// </summary>
public class CompilerGenerated {
	public delegate void e();
}
