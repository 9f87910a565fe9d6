using System;
using System.Xml.Linq;
using Vulcan;
using static VulcanRTFuncs.Functions;

namespace CalvaVex.ReportPro3
{
	/// <summary>A report variable of a section: its initial value expression (evaluated when it is reset,
	/// at symResetAt: REPORT, SECTION, PAGE or a group "_name") and its update expression (evaluated at
	/// symUpdateAt: CONSTANT (never), PAGE, BODYBAND or a group "_name"). Expressions name it; they
	/// read its value through rpVarValue(section id, position).</summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class rpVariable
	{
		public uint nVarID;
		public uint nIniPos;
		public string cName;
		public string cIniExp;
		public string cUpdateExp;
		public __Symbol symResetAt;
		public __Symbol symUpdateAt;
		public __Usual bIniBlk;
		public __Usual bUpdateBlk;
		public __Usual uValue;
		public __Usual uSetValue;

		/// <summary>rpVariable(nSectionID): nSectionID is the registered id of the section that owns it.</summary>
		public rpVariable(params __Usual[] args)
		{
			nVarID = args != null && args.Length > 0 && IsNumeric(args[0]) ? (uint)args[0] : 0u;
			cName = "";
			cIniExp = "";
			cUpdateExp = "";
			symResetAt = new __Symbol("REPORT");
			symUpdateAt = new __Symbol("BODYBAND");
			bIniBlk = __Usual._NIL;
			bUpdateBlk = __Usual._NIL;
			uValue = __Usual._NIL;
			uSetValue = __Usual._NIL;
		}

		public static implicit operator __Usual(rpVariable o) { return __Usual.op_Implicit((object)o); }
		public static explicit operator rpVariable(__Usual u) { return (rpVariable)__Usual.ToObject(u); }

		public virtual rpVariable Clone()
		{
			return (rpVariable)this.MemberwiseClone();
		}

		/// <summary>The expression that reads the variable's value: its place in its section's variables.</summary>
		public virtual string MacroExpression
		{
			get
			{
				uint nPos = nIniPos;
				rpBaseSection oSection = PririZa.Functions.GetRegisteredObject(nVarID) as rpBaseSection;
				if (oSection != null)
				{
					uint nLen = ALen(oSection.aVars);
					for (uint i = 1; i <= nLen; i++)
					{
						if (ReferenceEquals(__Usual.ToObject(oSection.aVars.__GetElement((int)i - 1)), this))
						{
							nPos = i;
							break;
						}
					}
				}
				return "rpVarValue(" + CalvaVex_Classmate_Function.Functions.Int2Str((int)nVarID) + "," + CalvaVex_Classmate_Function.Functions.Int2Str((int)nPos) + ")";
			}
		}

		/// <summary>Compiles both expressions in the section and gives the variable its initial value.</summary>
		public virtual bool InitExpressions(rpBaseSection oSection, __Array aFlds, uint nFlds, __Array aVars, uint nVars)
		{
			bool lOk = true;
			bIniBlk = __Usual._NIL;
			bUpdateBlk = __Usual._NIL;
			if (!Empty((__Usual)cIniExp) && (bIniBlk = oSection.ExpBlk(aFlds, nFlds, aVars, nVars, cIniExp)) == __Usual._NIL)
			{
				lOk = false;
				Error oError = new Error();
				oError.Description = PririZa.Functions.rpLangString(4028u) + cIniExp;
				PririZa.Functions.ShowErrorDlg(oError, true);
			}
			if (!Empty((__Usual)cUpdateExp) && (bUpdateBlk = oSection.ExpBlk(aFlds, nFlds, aVars, nVars, cUpdateExp)) == __Usual._NIL)
			{
				lOk = false;
				Error oError = new Error();
				oError.Description = PririZa.Functions.rpLangString(4028u) + cUpdateExp;
				PririZa.Functions.ShowErrorDlg(oError, true);
			}
			Reset(symResetAt);
			return lOk;
		}

		/// <summary>At its reset level the variable takes its initial value again.</summary>
		public virtual void Reset(__Symbol symReset)
		{
			if (symReset != symResetAt)
			{
				return;
			}
			uValue = IsNil(bIniBlk) ? uSetValue : PririZa.Functions.ExecuteCodeBlock(bIniBlk);
		}

		/// <summary>At its update level the variable takes the value of its update expression.</summary>
		public virtual void Update(__Symbol symUpdate)
		{
			if (symUpdate != symUpdateAt || IsNil(bUpdateBlk))
			{
				return;
			}
			uValue = PririZa.Functions.ExecuteCodeBlock(bUpdateBlk);
		}

		public virtual void TagUsedFields(__Array aFlds, uint nFlds)
		{
			PririZa.Functions.TagUsedFields(aFlds, nFlds, cIniExp);
			PririZa.Functions.TagUsedFields(aFlds, nFlds, cUpdateExp);
		}

		public virtual bool ExportCfg(rpFileIO oFileIO)
		{
			string cData = cName + "\u0001" + cIniExp + "\u0001" + cUpdateExp + "\u0001"
				+ Symbol2String(symResetAt) + "\u0001" + Symbol2String(symUpdateAt) + "\u0001";
			oFileIO.Write("00");
			oFileIO.Write(Str((uint)cData.Length, 10, 0));
			oFileIO.Write(cData);
			return true;
		}

		/// <summary>Reads back what ExportCfg wrote.</summary>
		public virtual bool ImportCfg(rpFileIO oFileIO)
		{
			oFileIO.Read(2);
			int nLen = (int)Val(oFileIO.Read(10));
			string[] aData = oFileIO.Read(nLen).Split('\u0001');
			if (aData.Length < 5)
			{
				return false;
			}
			cName = aData[0];
			cIniExp = aData[1];
			cUpdateExp = aData[2];
			symResetAt = String2Symbol(aData[3]);
			symUpdateAt = String2Symbol(aData[4]);
			return true;
		}

		public virtual XElement ExportCfg2Xml()
		{
			XElement oXml = new XElement("Variable");
			oXml.Add(new XAttribute("Name", cName));
			oXml.Add(new XAttribute("ResetAt", Symbol2String(symResetAt)));
			oXml.Add(new XAttribute("UpdateAt", Symbol2String(symUpdateAt)));
			oXml.Add(new XElement("IniExp", cIniExp));
			oXml.Add(new XElement("UpdateExp", cUpdateExp));
			return oXml;
		}

		public virtual bool ImportCfgFromXml(XElement oXml)
		{
			cName = oXml.Attribute("Name") == null ? "" : oXml.Attribute("Name").Value;
			cIniExp = oXml.Element("IniExp") == null ? "" : oXml.Element("IniExp").Value;
			cUpdateExp = oXml.Element("UpdateExp") == null ? "" : oXml.Element("UpdateExp").Value;
			if (oXml.Attribute("ResetAt") != null)
			{
				symResetAt = String2Symbol(oXml.Attribute("ResetAt").Value);
			}
			if (oXml.Attribute("UpdateAt") != null)
			{
				symUpdateAt = String2Symbol(oXml.Attribute("UpdateAt").Value);
			}
			return true;
		}
	}
}
