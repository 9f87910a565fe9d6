/*
 * Exposes fields of the choose-colour struct behind sCC as properties. Color converts between a
 * cColor and the struct's colour reference.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using static VulcanRTFuncs.Functions;
using static CalvaVex_Classmate_Gui.Functions;
namespace CalvaVex.Classmate
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]	
	public partial class cColorDialog : cCommonDialog
	{

		protected unsafe _winCHOOSECOLOR* sCC;

		protected unsafe _winCUSTOMCOLORS* sCustColors;

		public virtual unsafe cColor Color
		{
			get
			{
				return new cColor(((_winCHOOSECOLOR*)this.sCC)->rgbResult);
			}
			set
			{
				((_winCHOOSECOLOR*)this.sCC)->rgbResult = value.ColorRef;
				// Setting a colour ORs bit 1 into Flags and keeps every other flag as it was.
				uint uFlags = ((_winCHOOSECOLOR*)this.sCC)->Flags;
				((_winCHOOSECOLOR*)this.sCC)->Flags = uFlags | 1u;
			}
		}

		public virtual unsafe uint Flags
		{
			get
			{
				return ((_winCHOOSECOLOR*)this.sCC)->Flags;
			}
			set
			{
				((_winCHOOSECOLOR*)this.sCC)->Flags = value;
			}
		}
	}
}
