/*
 * Wraps a native graph-axis handle taken from the owning graph's hGraph, and stores a GCHandle to
 * this object plus two callback pointers on it. Color, Header, Title and LabelEvery read and write
 * attributes of that handle by numeric id. The label expression text in cGetLabel is compiled into
 * bGetLabel by InitExpressions, run once per Fetch into aData, and read back by Label for the
 * graph's current record. ExportCfg and ImportCfg, and their XML forms, persist only the
 * expression text.
 */
#pragma warning disable 1591
#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;

using Vulcan;
using Vulcan.Internal;

using CalvaVex.ReportPro3;
using CalvaVex.Classmate;

using QuanoTro.VoTools.PaintLib;
using Functions = WelnoRix.Functions;

#endregion
namespace CalvaVex.ReportPro3
{
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)] 
	public class rpGraphAxisX
	{
		protected GCHandle gch;
		public rpGraph oGraph;
		public uint hAxis;
		public rpGraphFont oTitleFont;
		public rpGraphFont oHeaderFont;
		public rpGraphFont oLabelFont;
		public string cGetLabel;
		public __Usual bGetLabel;
		protected __Array aData;

		/// <summary>
		/// Argument one is the owning rpGraph; the optional second is an array handed to AxisInfo.
		/// </summary>
		[ClipperCallingConvention(new string[] { "oGraph", "aXAxis" })]
		public rpGraphAxisX(params __Usual[] n) 
		{
			var	s = default(__Usual);
			var	x = default(__Usual);

			if (n != null && n.Length > 0)
			{
				s = n[0];
				if (n.Length > 1)
					x = n[1];
			}
			cGetLabel = "";
			aData = __Array.__ArrayNew(0);




			// The handle is allocated before its pointer is stored on the axis handle, and Destroy
			// frees it.
			gch = GCHandle.Alloc(this);
			oGraph = (rpGraph)__Usual.ToObject(s);
			hAxis = Functions.oAccess((uint)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(s), "hGraph"), (uint)33620468, 0);
			Functions.oAssign(hAxis, (uint)66561, (uint)(int)GCHandle.ToIntPtr(gch), 0);
			Functions.oAssign(hAxis, (uint)66305, (uint)(int)Marshal.GetFunctionPointerForDelegate(Functions.ptrLLBCallBackError), 0);
			Functions.oAssign(hAxis, (uint)33751050, (uint)(int)Marshal.GetFunctionPointerForDelegate(Functions.ptrLLBCallBackXAxisLabelNative), 0);
			if (VulcanRTFuncs.Functions.IsNil(x) == true)
			{
				// Nothing
			}
			else
			{
				AxisInfo = (__Array)x;
			}
			// Each font is bound to this axis handle under its own attribute id.
			oTitleFont = new rpGraphFont((uint)hAxis, (uint)33751350);
			oHeaderFont = new rpGraphFont((uint)hAxis, (uint)33751250);
			oLabelFont = new rpGraphFont((uint)hAxis, (uint)33751440);
		}


		public virtual bool Destroy()
		{
			if (VulcanRTFuncs.Functions.Empty(hAxis) == false)
			{
			}
			// Freeing a GCHandle that is already freed throws, so Destroy should run once per
			// instance.
			gch.Free();
			return true;
		}

		public virtual System.Xml.Linq.XElement ExportCfg2Xml()
		{
			var oXElemAxisX = new System.Xml.Linq.XElement("GraphAxisX"); 
			oXElemAxisX.Add(new System.Xml.Linq.XAttribute("Label", cGetLabel));
			return oXElemAxisX;
		}

		public virtual void Fetch()
		{

			// Without a compiled block nothing is appended, so Label then returns an empty string.
			if (bGetLabel != __Usual._NIL)
			{
				// Values are appended in call order, so the n-th Fetch fills the slot read when
				// nRecord is n.
				VulcanRTFuncs.Functions.AAdd(aData, PririZa.Functions.ExecuteCodeBlock(bGetLabel));
			}
		}

		public virtual __Array AxisInfo
		{
			set	
			{
				// Both fields are cleared first, so an array with fewer than two elements leaves
				// no label at all.
				cGetLabel = "";
				bGetLabel = __Usual._NIL;

				if (VulcanRTFuncs.Functions.ALen(value) > 1)
				{
					cGetLabel = (string)value.__GetElement(0);
					bGetLabel = value.__GetElement(1);
				}
				return;
			}
		}

		public virtual cColor Color
		{
			get
			{
				return Functions.Rgb2Color((int)Functions.oAccess(hAxis, (uint)33751140, (uint)0));
			}
			set	
			{
				Functions.oAssign(hAxis, (uint)33751140, (uint)Functions.Color2Rgb(value), 0);
				return;
			}
		}

		public virtual void Zap()
		{
			// Empties the collected values; the expression text and the block are kept.
			VulcanRTFuncs.Functions.ASize(aData, 0);
		}

		public virtual bool ExportCfg(rpFileIO oFileIO)
		{

			string	cBuff = "";
			oFileIO.Write("01");
			// The length covers the trailing \x01, so a label "Name" makes a 5-character buffer
			// and a length field holding 5.
			cBuff = cGetLabel + "\x01";
			oFileIO.Write(VulcanRTFuncs.Functions.Str((uint)cBuff.Length, 10, 0));
			oFileIO.Write(cBuff);

			return true;
		}

		public virtual string Header
		{
			get
			{
				__Psz		ptrB = default(__Psz);
	
				ptrB = (__Psz)Functions.oAccess(hAxis, (uint)33751240, 0);
				return VulcanRTFuncs.Functions.Psz2String(ptrB);
			}
			set	
			{
				__Psz		ptrB = default(__Psz);
	
				ptrB = VulcanRTFuncs.Functions.StringAlloc(value);
				Functions.oAssign(hAxis, (uint)33751240, (uint)ptrB, 0);
				// The temporary native string is released straight after it is assigned.
				unsafe{VulcanRTFuncs.Functions.MemFree((void*)ptrB);}
				return;
			}
		}

		public virtual bool InitExpressions(rpBaseSection oSection, __Array aFlds, uint nFlds, __Array aVars, uint nVars, [Vulcan.Internal.DefaultParameterValue(0, 0)] int nState)
		{
			// Any block set earlier through AxisInfo is dropped and rebuilt from the text alone.
			bGetLabel = __Usual._NIL;
			if (VulcanRTFuncs.Functions.Empty(cGetLabel) == false)
			{
				var	oError = default(Error);

				if ((bGetLabel = oSection.ExpBlk(aFlds, nFlds, aVars, nVars, cGetLabel)) == __Usual._NIL)
				{
					oError = new Error();
					oError.Description = PririZa.Functions.rpLangString((uint)4148) + cGetLabel;
					// A failed compile shows a dialog, but the method still returns true and
					// bGetLabel stays NIL.
					PririZa.Functions.ShowErrorDlg(oError, true);
				}
			}
			return true;
		}

		public virtual string Label
		{
			get
			{
				if ((oGraph.nRecord > oGraph.nLastRec) || bGetLabel == __Usual._NIL || (uint)oGraph.nRecord > VulcanRTFuncs.Functions.ALen(aData))
				{
					return "";
				}
				// Records are 1-based and the array is 0-based, so record 3 reads element index 2.
				return VulcanRTFuncs.Functions.AsString(aData.__GetElement(oGraph.nRecord - 1));
			}
		}

		public virtual int LabelEvery
		{
			get
			{
				return (int)Functions.oAccess(hAxis, (uint)33751552, (uint)0);
			}
			set	
			{
				Functions.oAssign(hAxis, (uint)33751552, (uint)value, 0);
				return;
			}
		}

		public virtual void TagUsedFields(__Array aFlds, uint nFlds)
		{
			// Marks the fields that the label expression refers to.
			PririZa.Functions.TagUsedFields(aFlds, nFlds, cGetLabel);
			return;
		}

		public virtual string Title
		{
			get
			{
				__Psz		ptrB = default(__Psz);
	
				ptrB = (__Psz)Functions.oAccess(hAxis, (uint)33751340, 0);
				return VulcanRTFuncs.Functions.Psz2String(ptrB);
			}
			set	
			{
				__Psz		ptrB = default(__Psz);
	
				ptrB = VulcanRTFuncs.Functions.StringAlloc(value);
				Functions.oAssign(hAxis, (uint)33751340, (uint)ptrB, 0);
				unsafe{VulcanRTFuncs.Functions.MemFree((void*)ptrB);}
				return;
			}
		}

		public virtual bool ImportCfgFromXml(System.Xml.Linq.XElement oXml, rpBaseSection oSection, __VOFloat nXScale, __VOFloat nYScale, string cDfltPath, string cRptPath, [Vulcan.Internal.DefaultParameterValue(0, 0)] int nLoadState)
		{
			var oXLabel = oXml.Attribute("Label");
			cGetLabel = oXLabel.Value;
			return true;
		}

		/// <summary>Reads back what ExportCfg writes.</summary>
		public virtual bool ImportCfg(rpFileIO oFileIO)
		{
			if (oFileIO.Read(2) != "01")
			{
				return false;
			}
			// Reads a 10-character length, then that many characters, and keeps the text before
			// the first \x01.
			cGetLabel = oFileIO.Read((int)VulcanRTFuncs.Functions.Val(oFileIO.Read(10))).Split('\x01')[0];
			return true;
		}
	}
}
