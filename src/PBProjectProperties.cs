/// <summary>
/// Properties of this project that the shared scripts read.
/// </summary>
public static class PBProjectProperties
{
	public const string AppTitle = "Cards";
}
