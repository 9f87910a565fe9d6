/*
 * Reads and writes the open-file block sOFN. The File setter puts one name with a double
 * terminator into the file buffer, and Files parses the buffer back into full paths. With flag 512
 * set, the buffer holds a directory followed by names. These are split on zero bytes when flag
 * 524288 is also set, and on spaces otherwise. Without flag 512 the buffer is a single path. The
 * File getter returns the first entry of Files, or an empty string.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using static VulcanRTFuncs.Functions;
using static CalvaVex_Classmate_Gui.Functions;
namespace CalvaVex.Classmate
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]	
	public partial class cOpenFileDialog : cCommonDialog
	{
		protected unsafe _WINOPENFILENAME* sOFN;

		protected __Usual bValid;

		public virtual __Usual CBValid
		{
			set
			{
				bValid = value;
			}
		}

		public virtual unsafe int FileNameOffset
		{
			get
			{
				return ((_WINOPENFILENAME*)this.sOFN)->nFileOffset;
			}
		}

		public virtual unsafe int FileExtensionOffset
		{
			get
			{
				return ((_WINOPENFILENAME*)this.sOFN)->nFileExtension;
			}
		}

		public virtual unsafe string File
		{
			get
			{
				__Array aFils = this.Files;
				if (VulcanRTFuncs.Functions.ALen(aFils) != 0U)
				{
					return (string)aFils.__GetElement(0);
				}
				return "";
			}
			set
			{
				// Writes the name and two zero characters, Length + 2 in all, so the buffer also
				// ends as an empty-terminated list.
				MemCopyString((void*)((_WINOPENFILENAME*)this.sOFN)->lpstrFile, value + "\0" + "\0", (uint)(value.Length + 2));
			}
		}

		public virtual unsafe __Array Files
		{
			get
			{
				__Array aFiles = __Array.__ArrayNew(0);
				string cPath = "";
				if ((this.Flags & 512u) == 512u)
				{
					int nOffset;
					if ((this.Flags & 524288u) == 524288u)
					{
						nOffset = 0;
					}
					else
					{
						nOffset = 32;
					}
					byte* cPos = (byte*)((_WINOPENFILENAME*)this.sOFN)->lpstrFile;
					// The directory is the text before nFileOffset minus its separator. A
					// backslash is appended and put in front of every name.
					cPath = Mem2String(cPos, ((_WINOPENFILENAME*)this.sOFN)->nFileOffset - 1U) + "\\";
					cPos += ((_WINOPENFILENAME*)this.sOFN)->nFileOffset;
					int i = 1;
					for (;;)
					{
						// Scans to the next separator or zero byte; i - 1 is then the name's
						// length.
						while ((cPos[i - 1] != (byte)nOffset) && (cPos[i - 1] != 0))
						{
							i++;
						}
						AAdd(aFiles, cPath + Mem2String(cPos, (uint)(i - 1)));
						// A second zero right after a name ends the list; otherwise the scan
						// restarts past the separator. Example: "C:\d\0a\0b\0\0" with offset 5
						// yields C:\d\a and C:\d\b.
						if (cPos[i + 1 - 1] == 0)
						{
							break;
						}
						cPos += i;
						i = 1;
					}
				}
				else
				{
					AAdd(aFiles, Psz2String(((_WINOPENFILENAME*)this.sOFN)->lpstrFile));
				}
				return aFiles;
			}
		}

		public virtual unsafe uint FilterIndex
		{
			set
			{
				((_WINOPENFILENAME*)this.sOFN)->nFilterIndex = value;
			}
		}

		public virtual unsafe uint Flags
		{
			get
			{
				return ((_WINOPENFILENAME*)this.sOFN)->Flags;
			}
			set
			{
				((_WINOPENFILENAME*)this.sOFN)->Flags = value;
			}
		}

		public override int OnInitDialog(cEvent oEvent)
		{
			// Returns 0 instead of the base class's 1.
			return 0;
		}
	}
}
