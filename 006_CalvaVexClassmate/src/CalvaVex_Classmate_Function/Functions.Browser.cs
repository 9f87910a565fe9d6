using Vulcan;

namespace CalvaVex_Classmate_Function
{
	public sealed unsafe partial class Functions
	{
		/// <summary>Raises the library's runtime error: subsystem (class), codes, operation (method) and description.</summary>
		public static void ThrowError(string cSubSystem, uint nGenCode, uint nSubCode, uint nOsCode, string cOperation, string cDescription)
		{
			throw new Error(nGenCode, "", cDescription)
			{
				SubSystem = cSubSystem,
				SubCode = nSubCode,
				OsCode = nOsCode,
				Operation = cOperation
			};
		}
	}
}
