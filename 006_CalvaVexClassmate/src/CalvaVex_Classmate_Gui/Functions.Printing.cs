using System.Collections.Generic;

namespace CalvaVex_Classmate_Gui
{
	public sealed unsafe partial class Functions
	{
		// the library's own strings (its dialogs' captions and buttons); no string table ships with it
		private static readonly Dictionary<uint, string> aLanguageStrings = new Dictionary<uint, string> {
			{ 1000u, "Cancel" }, { 1037u, "OK" }, { 1038u, "Go to Page" }, { 1039u, "Page number:" },
		};

		/// <summary>The library's string with the number given ("" for none).</summary>
		public static string LanguageString(uint nID)
		{
			string cText;
			return aLanguageStrings.TryGetValue(nID, out cText) ? cText : "";
		}
	}
}
