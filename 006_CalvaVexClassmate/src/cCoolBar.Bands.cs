using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;

namespace CalvaVex.Classmate
{
	/// <summary>cCoolBar (a rebar): inserting a band.</summary>
	public partial class cCoolBar
	{
		private const uint RB_INSERTBANDA = 0x0401;

		/// <summary>Inserts the band before nIndex (-1: at the end).</summary>
		public virtual unsafe bool InsertBand(int nIndex, cCoolBarBandInfo oBand)
		{
			_winREBARBANDINFO sInfo = default(_winREBARBANDINFO);
			oBand._SetRebarBandInfo(&sInfo);
			bool lOk = SendMessage(RB_INSERTBANDA, nIndex, (int)&sInfo) != 0;
			VulcanRTFuncs.Functions.MemFree(sInfo.lpText);
			return lOk;
		}
	}
}
