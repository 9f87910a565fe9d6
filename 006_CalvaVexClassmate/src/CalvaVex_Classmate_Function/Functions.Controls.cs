namespace CalvaVex_Classmate_Function
{
	public sealed unsafe partial class Functions
	{
		// The common controls of the stand-in answer every message of version 6.0 (ComCtl32.dll 6.0).

		/// <summary>The major version of the common controls library.</summary>
		public static int CommonControlMajorVersion()
		{
			return 6;
		}

		/// <summary>The minor version of the common controls library.</summary>
		public static int CommonControlMinorVersion()
		{
			return 0;
		}
	}
}
