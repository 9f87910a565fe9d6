/*
 * Describes one field of an open table by the table's work area number and the field's position.
 * Type, length, decimals and current value come from querying that work area. Each query pushes
 * oTable.nArea as the current work area, asks the runtime and pops it again, so the caller's
 * selected area is unchanged afterwards. Browser and MacroExpression pass the same area and
 * position on to other code.
 */
namespace CalvaVex.ReportPro3
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class rpRDDField
	{
		public rpRDDTable oTable;
		public uint nPosition;
		public string cName;
		public string cAbsName;

		public static implicit operator Vulcan.__Usual(rpRDDField o) { return Vulcan.__Usual.op_Implicit((object)o); }
		public static explicit operator rpRDDField(Vulcan.__Usual u) { return (rpRDDField)Vulcan.__Usual.ToObject(u); }

		/// <exclude />
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oTable", "nPosition", "cName", "cAbsName" })]
		public rpRDDField(params Vulcan.__Usual[] args)
		{
			// Arguments are positional as in a Clipper call; missing trailing ones stay at their
			// default and are converted from that.
			Vulcan.__Usual uTable = default, uPosition = default, uName = default, uAbsName = default;
			if (args != null && args.Length > 0)
			{
				uTable = args[0];
				if (args.Length > 1)
				{
					uPosition = args[1];
					if (args.Length > 2)
					{
						uName = args[2];
						if (args.Length > 3)
						{
							uAbsName = args[3];
						}
					}
				}
			}

			cName = "";
			cAbsName = "";
			// oTable must be set before any property is read, since every property except SetUsed
			// dereferences oTable.nArea.
			this.oTable = (rpRDDTable)Vulcan.__Usual.ToObject(uTable);
			this.nPosition = (uint)uPosition;
			this.cName = (string)uName;
			this.cAbsName = (string)uAbsName;
		}

		/// <exclude />
		public virtual rpRDDFieldBrowser Browser
		{
			get
			{
				// Each read creates a new browser, which opens another work area; the caller has
				// to call its Close.
				return new rpRDDFieldBrowser((Vulcan.__Usual)oTable.nArea, (Vulcan.__Usual)nPosition);
			}
		}

		/// <exclude />
		public virtual string FieldType
		{
			get
			{
				VulcanRTFuncs.Functions.__pushWorkarea((Vulcan.__Usual)oTable.nArea);
				// Info code 2 yields the type letter, the same code that rpRDDFieldBrowser.Type
				// compares against N, C, D, L and M.
				Vulcan.__Usual cResult = VulcanRTFuncs.Functions.DBFieldInfo((Vulcan.__Usual)2, (Vulcan.__Usual)nPosition);
				VulcanRTFuncs.Functions.__popWorkarea();
				return (string)cResult;
			}
		}

		/// <exclude />
		public virtual int FieldDecimals
		{
			get
			{
				VulcanRTFuncs.Functions.__pushWorkarea((Vulcan.__Usual)oTable.nArea);
				Vulcan.__Usual cResult = VulcanRTFuncs.Functions.DBFieldInfo((Vulcan.__Usual)4, (Vulcan.__Usual)nPosition);
				VulcanRTFuncs.Functions.__popWorkarea();
				return (int)cResult;
			}
		}

		/// <exclude />
		public virtual Vulcan.__Usual Value
		{
			get
			{
				VulcanRTFuncs.Functions.__pushWorkarea((Vulcan.__Usual)oTable.nArea);
				Vulcan.__Usual uResult = default;
				// Reads from the current record of the table's area, so the result follows that
				// area's record pointer.
				VulcanRTFuncs.Functions.VODBFieldGet(nPosition, ref uResult);
				VulcanRTFuncs.Functions.__popWorkarea();
				return uResult;
			}
		}

		/// <exclude />
		public virtual int FieldLength
		{
			get
			{
				VulcanRTFuncs.Functions.__pushWorkarea((Vulcan.__Usual)oTable.nArea);
				Vulcan.__Usual cResult = VulcanRTFuncs.Functions.DBFieldInfo((Vulcan.__Usual)3, (Vulcan.__Usual)nPosition);
				VulcanRTFuncs.Functions.__popWorkarea();
				return (int)cResult;
			}
		}

		/// <exclude />
		public virtual string MacroExpression
		{
			get
			{
				// Builds call text such as rpFieldGet(3,5) for area 3 and position 5.
				return "rpFieldGet(" + CalvaVex_Classmate_Function.Functions.Int2Str(oTable.nArea) + "," + CalvaVex_Classmate_Function.Functions.Int2Str((int)nPosition) + ")";
			}
		}

		/// <exclude />
		public virtual void SetUsed()
		{
		}
	}
}
