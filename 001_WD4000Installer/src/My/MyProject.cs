using Microsoft.VisualBasic.Devices;

namespace WD4000_Installer.My
{
	/// <summary>
	/// VB's My namespace: My.Computer is the VB runtime's Computer object.
	/// </summary>
	internal static class MyProject
	{
		private static readonly Computer computer = new Computer();

		internal static Computer Computer
		{
			get { return computer; }
		}
	}
}
