/*
 * Writes one formatted line to the console in the given color, then restores the previous
 * foreground color.
 */
using System;

namespace Assets.Platforms.Dalvevio.Utilities
{
	public static class ConsoleUtilities
	{
		public static void WriteLineColored( ConsoleColor color, string errorMessage, params object[] arg )
		{
			var originalColor = Console.ForegroundColor;
			Console.ForegroundColor = color;
			Console.WriteLine( errorMessage, arg );
			Console.ForegroundColor = originalColor;
		}
	}
}
