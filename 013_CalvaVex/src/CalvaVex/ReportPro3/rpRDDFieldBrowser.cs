/*
 * Lets a user page through the values of one field by opening the field's table a second time
 * under a fresh alias, so moving through records here leaves the source work area where it was.
 * The constructor reads the driver details from the source area, restores the area that was
 * selected before and opens the second area. Every later member pushes that alias, queries or
 * moves, and pops it again. GetData turns the current value into display text and Type into a
 * localized type name, while Skip, EOF and Close drive and end the walk.
 */
using System;

namespace CalvaVex.ReportPro3
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class rpRDDFieldBrowser
	{
		/// <summary>
		/// Alias of the second work area; empty when opening it failed.
		/// </summary>
		protected string cAlias;
		/// <summary>
		/// Field position passed in as nFld, used for every field query on the second area.
		/// </summary>
		protected int FieldIndex;

		/// <exclude />
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "nArea", "nFld" })]
		public rpRDDFieldBrowser(params Vulcan.__Usual[] args)
		{
			Vulcan.__Usual nArea = default, nFld = default;
			if (args != null && args.Length > 0)
			{
				nArea = args[0];
				if (args.Length > 1)
				{
					nFld = args[1];
				}
			}

			cAlias = "";
			uint nOldArea = default;
			Vulcan._RDDLIST xDriver;
			string cDriver = "";

			// Temporarily selects the source area so DBInfo describes it; nOldArea receives the
			// area that was selected before.
			VulcanRTFuncs.Functions.VODBSelect((uint)nArea, ref nOldArea);

			cDriver = (string)VulcanRTFuncs.Functions.DBInfo((Vulcan.__Usual)24);
			xDriver = (Vulcan._RDDLIST)Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.DBInfo((Vulcan.__Usual)103));

			// Restores the earlier selection before the second area is opened.
			VulcanRTFuncs.Functions.VODBSelect(nOldArea, ref nOldArea);

			cAlias = PririZa.Functions.GetUniqueAlias();
			FieldIndex = (int)nFld;

			// Opens a new area with the driver list and name taken from the source; on failure the
			// alias is cleared, so EOF reports true and Close does nothing.
			if (!VulcanRTFuncs.Functions.VODBUseArea(true, xDriver, cDriver, cAlias, true, true))
			{
				cAlias = "";
			}
		}

		/// <exclude />
		public virtual void Close()
		{
			// No second area was opened, so there is nothing to close.
			if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)cAlias))
			{
				return;
			}

			VulcanRTFuncs.Functions.__pushWorkarea((Vulcan.__Usual)cAlias);
			VulcanRTFuncs.Functions.DBCloseArea();
			VulcanRTFuncs.Functions.__popWorkarea();
		}

		/// <exclude />
		public virtual int Length
		{
			get
			{
				VulcanRTFuncs.Functions.__pushWorkarea((Vulcan.__Usual)cAlias);
				Vulcan.__Usual nLen = VulcanRTFuncs.Functions.DBFieldInfo((Vulcan.__Usual)3, (Vulcan.__Usual)FieldIndex);
				VulcanRTFuncs.Functions.__popWorkarea();

				return (int)nLen;
			}
		}

		/// <exclude />
		public virtual bool Skip()
		{
			VulcanRTFuncs.Functions.__pushWorkarea((Vulcan.__Usual)cAlias);
			// Moves one record forward in the second area only; the result is always true, so
			// callers test EOF to stop.
			VulcanRTFuncs.Functions.VODBSkip(1);
			VulcanRTFuncs.Functions.__popWorkarea();

			return true;
		}

		/// <exclude />
		public virtual int Decimals
		{
			get
			{
				VulcanRTFuncs.Functions.__pushWorkarea((Vulcan.__Usual)cAlias);
				Vulcan.__Usual nDecimals = VulcanRTFuncs.Functions.DBFieldInfo((Vulcan.__Usual)4, (Vulcan.__Usual)FieldIndex);
				VulcanRTFuncs.Functions.__popWorkarea();

				return (int)nDecimals;
			}
		}

		/// <exclude />
		public virtual string Type
		{
			get
			{
				string cFldType = "";
				VulcanRTFuncs.Functions.__pushWorkarea((Vulcan.__Usual)cAlias);
				Vulcan.__Usual uFldType = VulcanRTFuncs.Functions.DBFieldInfo((Vulcan.__Usual)2, (Vulcan.__Usual)FieldIndex);
				VulcanRTFuncs.Functions.__popWorkarea();

				cFldType = (string)uFldType;

				// Maps the type letter to a localized name; any letter other than N, C, D, L or M
				// gets the same fallback string.
				if (cFldType == "N")
				{
					return PririZa.Functions.rpLangString(4172u);
				}
				else if (cFldType == "C")
				{
					return PririZa.Functions.rpLangString(4173u);
				}
				else if (cFldType == "D")
				{
					return PririZa.Functions.rpLangString(4174u);
				}
				else if (cFldType == "L")
				{
					return PririZa.Functions.rpLangString(4175u);
				}
				else if (cFldType == "M")
				{
					return PririZa.Functions.rpLangString(4176u);
				}
				else
				{
					return PririZa.Functions.rpLangString(4177u);
				}
			}
		}

		/// <exclude />
		public virtual bool EOF
		{
			get
			{
				// A browser whose open failed reads as already at the end, which ends any Skip
				// loop at once.
				if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)cAlias))
				{
					return true;
				}

				VulcanRTFuncs.Functions.__pushWorkarea((Vulcan.__Usual)cAlias);
				bool lEOF = VulcanRTFuncs.Functions.EOF();
				VulcanRTFuncs.Functions.__popWorkarea();

				return lEOF;
			}
		}

		/// <exclude />
		public virtual string GetData()
		{
			string cTmp = "";
			VulcanRTFuncs.Functions.__pushWorkarea((Vulcan.__Usual)cAlias);
			Vulcan.__Usual cFldType = VulcanRTFuncs.Functions.DBFieldInfo((Vulcan.__Usual)2, (Vulcan.__Usual)FieldIndex);
			VulcanRTFuncs.Functions.__popWorkarea();

			cTmp = (string)cFldType;

			// Character values are cut to their first 80 characters.
			if (cTmp == "C")
			{
				VulcanRTFuncs.Functions.__pushWorkarea((Vulcan.__Usual)cAlias);
				Vulcan.__Usual BrowseValue = VulcanRTFuncs.Functions.FieldGet((uint)FieldIndex);
				VulcanRTFuncs.Functions.__popWorkarea();

				return VulcanRTFuncs.Functions.Left((string)BrowseValue, 80u);
			}
			else if (cTmp == "N")
			{
				// Numeric values are formatted with the field's own length and decimals, then
				// left-trimmed: 12.5 in a field of length 10 with 2 decimals gives '     12.50',
				// then '12.50'.
				Vulcan.__Usual[] v1 = new Vulcan.__Usual[3];
				VulcanRTFuncs.Functions.__pushWorkarea((Vulcan.__Usual)cAlias);
				v1[0] = VulcanRTFuncs.Functions.FieldGet((uint)FieldIndex);
				VulcanRTFuncs.Functions.__popWorkarea();
				VulcanRTFuncs.Functions.__pushWorkarea((Vulcan.__Usual)cAlias);
				v1[1] = VulcanRTFuncs.Functions.DBFieldInfo((Vulcan.__Usual)3, (Vulcan.__Usual)FieldIndex);
				VulcanRTFuncs.Functions.__popWorkarea();
				VulcanRTFuncs.Functions.__pushWorkarea((Vulcan.__Usual)cAlias);
				v1[2] = VulcanRTFuncs.Functions.DBFieldInfo((Vulcan.__Usual)4, (Vulcan.__Usual)FieldIndex);
				VulcanRTFuncs.Functions.__popWorkarea();
				return VulcanRTFuncs.Functions.LTrim(VulcanRTFuncs.Functions.Str(v1));
			}
			else if (cTmp == "D")
			{
				VulcanRTFuncs.Functions.__pushWorkarea((Vulcan.__Usual)cAlias);
				Vulcan.__Usual BrowseValue = VulcanRTFuncs.Functions.FieldGet((uint)FieldIndex);
				VulcanRTFuncs.Functions.__popWorkarea();

				// Dates come back in DToS form, eight digits of year, month and day.
				return VulcanRTFuncs.Functions.DToS((Vulcan.__VODate)BrowseValue);
			}
			else if (cTmp == "L")
			{
				VulcanRTFuncs.Functions.__pushWorkarea((Vulcan.__Usual)cAlias);
				Vulcan.__Usual BrowseValue = VulcanRTFuncs.Functions.FieldGet((uint)FieldIndex);
				VulcanRTFuncs.Functions.__popWorkarea();

				// Logical values become LToC text, T or F.
				return VulcanRTFuncs.Functions.LToC((bool)BrowseValue);
			}
			else if (cTmp == "M")
			{
				VulcanRTFuncs.Functions.__pushWorkarea((Vulcan.__Usual)cAlias);
				Vulcan.__Usual BrowseValue = VulcanRTFuncs.Functions.FieldGet((uint)FieldIndex);
				VulcanRTFuncs.Functions.__popWorkarea();

				// Memo values are cut to 80 characters, like character fields.
				return VulcanRTFuncs.Functions.Left((string)BrowseValue, 80u);
			}
			else
			{
				// Other field types show as an empty string.
				return "";
			}
		}
	}
}
