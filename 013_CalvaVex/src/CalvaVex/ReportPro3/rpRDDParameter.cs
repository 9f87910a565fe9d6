/*
 * Holds a named report parameter and its expression. It can be saved to a report file or to XML,
 * loaded from XML, and compiled into Block against a section's fields and variables.
 */
using System;
using System.Xml.Linq;

namespace CalvaVex.ReportPro3
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class rpRDDParameter
	{
		public string cName;
		public string cExp;
		public Vulcan.__Usual Block;

		/// <exclude />
		public rpRDDParameter()
		{
			cName = "";
			cExp = "";
		}

		/// <exclude />
		public virtual void TagUsedFields(Vulcan.__Array aFlds, uint nFlds)
		{
			PririZa.Functions.TagUsedFields(aFlds, nFlds, this.cExp);
		}

		/// <exclude />
		public virtual bool ExportCfg(rpFileIO oFileIO)
		{
			string cBuf = "";
			string cHeader = "00";

			cBuf = this.cName + "\u0001";
			cBuf += this.cExp + "\u0001";

			// Goes through Write(string), so the record is encrypted when oFileIO.Encrypt is set,
			// and a write error throws instead of returning false.
			oFileIO.Write(cHeader);
			oFileIO.Write(VulcanRTFuncs.Functions.Str(new Vulcan.__Usual[] { (Vulcan.__Usual)(uint)cBuf.Length, (Vulcan.__Usual)10, (Vulcan.__Usual)0 }));
			oFileIO.Write(cBuf);

			return true;
		}

		/// <exclude />
		public virtual bool InitExpressions(rpBaseSection oSection, Vulcan.__Array aFlds, uint nFlds, Vulcan.__Array aVars, uint nVars)
		{
			// An empty expression is not compiled and leaves Block as it was; a failed compile
			// shows an error dialog naming the expression, yet the method still returns true.
			Vulcan.Error oError;

			// Compile Calculated Fields
			if (!VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)this.cExp) && (this.Block = oSection.ExpBlk(aFlds, nFlds, aVars, nVars, this.cExp)) == Vulcan.__Usual._NIL)
			{
				oError = new Vulcan.Error();
				oError.Description = PririZa.Functions.rpLangString(4210u) + cExp;
				PririZa.Functions.ShowErrorDlg(oError, true);
			}

			return true;
		}

		/// <exclude />
		public virtual bool ImportCfgFromXml(XElement oXml)
		{
			// Missing attributes give empty strings, matching the constructor defaults.
			cName = oXml.Attribute("Name") != null ? oXml.Attribute("Name").Value : "";
			cExp = oXml.Attribute("Exp") != null ? oXml.Attribute("Exp").Value : "";

			return true;
		}

		/// <exclude />
		public virtual XElement ExportCfg2Xml()
		{
			XElement xElem = new XElement("RDDParameter");

			xElem.Add(new XAttribute("Name", cName));
			xElem.Add(new XAttribute("Exp", cExp));

			return xElem;
		}
	}
}
