namespace PririZa
{
	using System;
	using System.Globalization;
	using System.IO;
	using System.Reflection;
	using System.Resources;
	using System.Runtime.InteropServices;

	public sealed unsafe partial class Functions
	{
		/// <summary>Loads the language file that rpLangString reads: a resource-only assembly
		/// (CalvaVex.ReportPro3.Language.DLL by default) whose string table holds one entry per ID, named by the
		/// ID. The one loaded before is let go; "" (or a file that can't be loaded) leaves none, and every
		/// string reads "". rpLangDLL is the handle of the loaded table, rpLangDLLName its file.</summary>
		public static bool SetRPLangDLL(string cDLL)
		{
			if (rpLangDLL != null)
			{
				GCHandle.FromIntPtr((IntPtr)rpLangDLL).Free();
				rpLangDLL = null;
			}
			rpLangDLLName = "";

			if (string.IsNullOrEmpty(cDLL))
			{
				return false;
			}

			Assembly oAssembly;
			try
			{
				oAssembly = Assembly.LoadFrom(cDLL);
			}
			catch (Exception oE) when (oE is IOException || oE is BadImageFormatException)
			{
				return false;
			}

			string cTable = Array.Find(oAssembly.GetManifestResourceNames(), c => c.EndsWith(".resources", StringComparison.Ordinal));
			if (cTable == null)
			{
				return false;
			}

			ResourceManager oStrings = new ResourceManager(cTable.Substring(0, cTable.Length - ".resources".Length), oAssembly);
			rpLangDLL = (void*)GCHandle.ToIntPtr(GCHandle.Alloc(oStrings));
			rpLangDLLName = cDLL;
			return true;
		}

		/// <summary>The language string of the ID from the loaded language file; "" when the file lacks the ID
		/// or no file is loaded.</summary>
		public static string rpLangString(uint nID)
		{
			if (rpLangDLL == null)
			{
				return "";
			}

			ResourceManager oStrings = (ResourceManager)GCHandle.FromIntPtr((IntPtr)rpLangDLL).Target;
			return oStrings.GetString(nID.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture) ?? "";
		}
	}
}
