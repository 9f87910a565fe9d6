/*
 * Entry point: Main runs Functions.Start on a single-threaded apartment thread.
 */
namespace TelbeNor.Exe
{
	internal static class Program
	{
		[System.STAThread]
		private static void Main()
		{
			Functions.Start();
		}
	}
}
