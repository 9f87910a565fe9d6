using System.Drawing;

namespace WD4000_Installer.My.Resources
{
	/// <summary>
	/// The images of the form. The original art is missing: each is a blank placeholder.
	/// </summary>
	internal static class Resources
	{
		internal static Bitmap Waagen_Meltenix_GmbH_Anschrift_Tel_Fax_Internet_unter_dem_Logo_für_Skizzen_Datenblätter_klein1
		{
			get { return new Bitmap(396, 246); }
		}

		internal static Bitmap Ordner_klein
		{
			get { return new Bitmap(16, 16); }
		}
	}
}
