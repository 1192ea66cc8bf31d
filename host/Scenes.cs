// The scenes the game loads, each a short list of the game's components, built as a saved scene would be.
public static class Scenes
{
	public static void Register()
	{
	}
}
