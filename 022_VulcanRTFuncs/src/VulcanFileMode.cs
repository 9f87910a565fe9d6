/*
 * Splits a combined open-mode word and an attribute value into a flag plus separate attribute,
 * access, creation and share values, all computed once in the constructor.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
internal class VulcanFileMode
{
	public bool lWild;

	public uint dwAttributes;

	public uint dwAccess;

	public uint dwCreate;

	public uint dwShare;

	public VulcanFileMode(uint dwInMode, uint dwInAttributes)
	{
		// The 65536 bit is a separate flag: it sets lWild and is removed before the other bits are
		// tested.
		if ((dwInMode & 65536u) == 65536u)
		{
			this.lWild = true;
			dwInMode -= 65536u;
		}
		else
		{
			this.lWild = false;
		}
		if (dwInAttributes != 0u)
		{
			this.dwAttributes = dwInAttributes;
		}
		else
		{
			// Zero attributes fall back to a fixed default.
			this.dwAttributes = 268435584u;
		}
		this.dwAccess = 2147483648u;
		// Bit 2 adds 1073741824 to the base 2147483648, while bit 1 alone replaces it; mode 2
		// gives 3221225472 and mode 1 gives 1073741824.
		if ((dwInMode & 2u) == 2u)
		{
			this.dwAccess += 1073741824u;
		}
		else if ((dwInMode & 1u) == 1u)
		{
			this.dwAccess = 1073741824u;
		}
		this.dwCreate = 3u;
		// Bit 4096 overrides both creation and access, whatever bits 1 and 2 set.
		if ((dwInMode & 4096u) == 4096u)
		{
			this.dwCreate = 2u;
			this.dwAccess = 3221225472u;
		}
		this.dwShare = 0u;
		// Only bits 16 to 64 select sharing: mode 34 has share part 32 and gives dwShare 1, while
		// combinations such as 80 or 112 match no branch and keep 0.
		uint shareMode = dwInMode & 112u;
		if (shareMode == 64u)
		{
			this.dwShare = 3u;
		}
		else if (shareMode == 32u)
		{
			this.dwShare = 1u;
		}
		else if (shareMode == 48u)
		{
			this.dwShare = 2u;
		}
		else if (shareMode == 16u)
		{
			this.dwShare = 0u;
		}
		else if (shareMode == 0u)
		{
			this.dwShare = 0u;
		}
	}
}
