/*
 * Keeps a cached position and range for a native progress bar and clamps the position into the
 * range before sending it.
 */
namespace CalvaVex.Classmate
{
	using System;
	using System.Runtime.InteropServices;
	using Vulcan;

#pragma warning disable 1591

	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class cProgressBar : cControl
	{
		protected uint nPosition;
		protected cRange oRange;

		public virtual int Position
		{
			get
			{
				return (int)nPosition;
			}
			set
			{
				// Clamped to the range, for example 150 becomes 100 and -5 becomes 0 when the
				// range is 0 to 100.
				int nValue = (int)VulcanRTFuncs.Functions.Min((__Usual)value, (__Usual)oRange.Max);
				nValue = (int)VulcanRTFuncs.Functions.Max((__Usual)nValue, (__Usual)oRange.Min);
				nPosition = (uint)nValue;
				SendMessage(0x402, (int)nPosition, 0);
			}
		}

		public virtual cRange Range
		{
			get
			{
				return oRange;
			}
			set
			{
				oRange = value;
				// From common-controls version 4.70 on, Min and Max are sent as full ints. Older
				// versions receive both packed into one lParam.
				if (CalvaVex_Classmate_Function.Functions.CommonControlMajorVersion() > 4 || (CalvaVex_Classmate_Function.Functions.CommonControlMajorVersion() == 4 && CalvaVex_Classmate_Function.Functions.CommonControlMinorVersion() >= 70))
				{
					SendMessage(0x406, value.Min, value.Max);
				}
				else
				{
					// Each bound is cut to 16 bits, so a Max of 70000 arrives as 4464.
					SendMessage(0x401, 0, VeltaTro.Functions.MAKELPARAM((ushort)value.Min, (ushort)value.Max));
				}
				// After a range change, the cached position is clamped again and re-sent through
				// the Position setter.
				nPosition = (uint)VulcanRTFuncs.Functions.Min((__Usual)nPosition, (__Usual)oRange.Max);
				nPosition = (uint)VulcanRTFuncs.Functions.Max((__Usual)nPosition, (__Usual)oRange.Min);
				Position = (int)nPosition;
			}
		}
	}

#pragma warning restore 1591
}
