using Win32 = VeltaTro.Functions;

namespace CalvaVex_Classmate_Gui
{
	public sealed unsafe partial class Functions
	{
		/// <summary>True while the key is held down (GetKeyState's high bit).</summary>
		public static bool IsKeyPressed(uint nVirtKey)
		{
			return (Win32.GetKeyState((int)nVirtKey) & 0x8000) != 0;
		}

		/// <summary>True while the key is toggled on (Insert, Caps Lock: GetKeyState's low bit).</summary>
		public static bool IsKeyToggled(uint nVirtKey)
		{
			return (Win32.GetKeyState((int)nVirtKey) & 1) != 0;
		}

		/// <summary>A 32-bit value of a low and a high word (MAKELONG).</summary>
		public static int MakeLongInt(ushort nLow, ushort nHigh)
		{
			return (int)((uint)nLow | ((uint)nHigh << 16));
		}
	}
}
