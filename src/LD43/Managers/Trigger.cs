namespace MideLix.LD43.Managers
{
	/// <summary>
	/// Build indexes of the scenes the game changes to.
	/// </summary>
	public static class Trigger
	{
		public const int MAIN_MENU = 1;
		public const int MAIN_GAME = 2;
	}
}
