using UnityEngine;

namespace CoreSystem
{
	public class FullScreenSet
	{
		/// <summary>
		/// Applies the saved full-screen option to the screen.
		/// </summary>
		public static void Check()
		{
			Screen.fullScreen = OptionSaveSet.Save.fullScreen;
		}
	}
}
