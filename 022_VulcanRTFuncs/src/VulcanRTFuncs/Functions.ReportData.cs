using System;
using Vulcan;

namespace VulcanRTFuncs
{
	// The runtime function the report designer's data sources (013) call and the runtime did not hold.
	public sealed partial class Functions
	{
		/// <summary>Whether the last seek in the current work area found its key.</summary>
		public static bool Found()
		{
			return VODBFound();
		}
	}
}
