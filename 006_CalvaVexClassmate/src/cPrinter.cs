/*
 * Runs print jobs, previews and exports for a printer held as a DEVMODE plus driver, device and
 * port names. A cPrintServer draws the pages. Print creates the print window, which calls
 * _PrintStart to print each page between StartPage and EndPage. Preview opens a preview window
 * that pulls pages through _GetMetaPage; _RecordPage records each page onto an enhanced metafile
 * and keeps it in aMetaPages. nMode, nBusy, lQuit and hPrinterDC are shared by every path, and
 * _Terminate, _PreviewEnd and _ExportStart check them before changing anything. From the preview,
 * _PreviewEnd can print or export the recorded pages and then return to the preview.
 */
namespace CalvaVex.Classmate
{
	using System;
	using System.Collections.Generic;
	using System.Reflection;
	using System.Runtime.InteropServices;
	using System.Text;
	using Vulcan;
	using Vulcan.VO;

	/// <summary>A printer and the print jobs run on it. Its print server (cPrintServer) draws the pages on the
	/// printer's hDC: when printing onto the printer itself, one page between StartPage and EndPage; when
	/// previewing or exporting, each page onto an enhanced metafile that the preview shows (PrintMetaPage)
	/// or the export filter walks. Paper sizes, margins and print areas are given in the unit of measure.</summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public unsafe class cPrinter : cHDC
	{
		// modes of the printer (and actions of _PrintInit/_PreviewEnd)
		public const int PM_PRINTFROMPREVIEW = -1;
		public const int PM_IDLE = 0;
		public const int PM_PRINT = 1;
		public const int PM_PREVIEW = 2;
		public const int PM_EXPORT = 1000;
		// errors
		public const uint PE_PRINTERROR = 0x20000001;
		public const uint PE_CANCELLED = 0x20000002;
		public const uint PE_BUSY = 0x20000003;
		public const uint PE_NOSERVER = 0x20000004;
		public const uint PE_SERVERERROR = 0x20000005;
		public const uint PE_NODC = 0x20000006;
		public const uint PE_INVALID = 0x20000007;
		public const uint PE_WRONGMODE = 0x20000008;
		// print dialog flags
		private const uint PD_SELECTION = 0x1;
		private const uint PD_PAGENUMS = 0x2;
		private const uint PD_NOSELECTION = 0x4;
		private const uint PD_NOPAGENUMS = 0x8;
		private const uint PD_COLLATE = 0x10;
		private const uint PD_PRINTTOFILE = 0x20;
		private const uint PD_RETURNDEFAULT = 0x400;
		private const uint PD_DISABLEPRINTTOFILE = 0x80000;
		private const uint PD_HIDEPRINTTOFILE = 0x100000;
		// DEVMODE fields
		private const uint DM_ORIENTATION = 0x1;
		private const uint DM_PAPERSIZE = 0x2;
		private const uint DM_PAPERLENGTH = 0x4;
		private const uint DM_PAPERWIDTH = 0x8;
		private const uint DM_COPIES = 0x100;
		private const uint DM_DEFAULTSOURCE = 0x200;
		private const uint DM_COLOR = 0x800;
		private const uint DM_DUPLEX = 0x1000;
		private const uint DM_COLLATE = 0x8000;
		private const uint DM_FORMNAME = 0x10000;
		private const short DMPAPER_USER = 256;
		// GetDeviceCaps / DeviceCapabilities
		private const int LOGPIXELSX = 88;
		private const int LOGPIXELSY = 90;
		private const int PHYSICALWIDTH = 110;
		private const int PHYSICALHEIGHT = 111;
		private const int PHYSICALOFFSETX = 112;
		private const int PHYSICALOFFSETY = 113;
		private const int HORZRES = 8;
		private const int VERTRES = 10;
		private const ushort DC_PAPERS = 2;
		private const ushort DC_PAPERSIZE = 3;
		private const ushort DC_MINEXTENT = 4;
		private const ushort DC_MAXEXTENT = 5;
		private const ushort DC_BINS = 6;
		private const ushort DC_BINNAMES = 12;
		private const ushort DC_PAPERNAMES = 16;
		private const int SW_SHOWNORMAL = 1;

		/// <summary>
		/// Passed to every dialog and print or preview window created here as its owner;
		/// SetPrinter2Default in the constructor already uses it.
		/// </summary>
		protected cWindow oWindowOwner;
		/// <summary>
		/// Draws the document. Print, Preview and the exports need it when they start a new job
		/// (_PrintInit fails with PE_NOSERVER otherwise).
		/// </summary>
		protected cPrintServer oPrintServer;
		/// <summary>
		/// The window running the current job, either the print message window or the preview
		/// window. _Terminate ends it and clears it; _WindowClosed clears it first so a window that
		/// is already closing is not ended twice.
		/// </summary>
		protected cWindow oPrintWin;
		/// <summary>
		/// A real printer DC while printing, or an information context while previewing or
		/// exporting. _hDC points either at it or at the metafile of the page being drawn, and is
		/// set back to it after each page.
		/// </summary>
		protected void* hPrinterDC;
		/// <summary>
		/// One of the PM_ values. PM_PRINTFROMPREVIEW marks a print or export started from an open
		/// preview, which returns to PM_PREVIEW when it ends.
		/// </summary>
		protected int nMode;
		/// <summary>
		/// Counts the print server calls in progress. While it is above zero, _Terminate only sets
		/// lQuit, and _PreviewEnd and _ExportStart fail with PE_BUSY, so the DC is not deleted in
		/// the middle of a page.
		/// </summary>
		protected int nBusy;
		protected uint nError;
		protected bool lIsValid;
		/// <summary>
		/// Set by Terminate and by a busy _Terminate; the page loops test it before each page and
		/// stop with PE_CANCELLED.
		/// </summary>
		protected bool lQuit;
		/// <summary>
		/// True from the call to PrintStart until PrintEnd, so _Terminate and a preview restart
		/// call PrintEnd only for a server that was started.
		/// </summary>
		protected bool lServerStarted;
		/// <summary>
		/// Set once the server reports no further page. After that, _RecordPage returns false at
		/// once and _PreviewLastPage reports the count.
		/// </summary>
		protected bool lPreviewDone;
		protected int nCurrentPage;
		/// <summary>
		/// Stays 0 until the last page is known; TotalPageCount falls back to nCurrentPage until
		/// then.
		/// </summary>
		protected int nLastPage;
		protected int nPaperWidth;                 // the paper in 1/10 mm as the printer has it; 0: read again
		protected int nPaperLength;
		/// <summary>
		/// Read from LOGPIXELSX/Y by _GetPrinterResolution. These values stand in for device pixels
		/// in the unit conversions and the mapping, and also while a page is drawn on a metafile.
		/// </summary>
		protected int nPrinterDPIX;
		protected int nPrinterDPIY;
		/// <summary>
		/// Unmanaged memory, allocated once by _AllocDevMode and reset to zeros on each reuse, then
		/// freed by Destroy. The DEVMODE properties read and write it directly.
		/// </summary>
		protected _winDEVMODE* sDevMode;
		protected string cDevice;
		protected string cDriver;
		protected string cPort;
		/// <summary>
		/// The PD_ flags handed to the print dialog and read back from it; the page range
		/// properties below set and test them.
		/// </summary>
		protected uint nPrintDlgFlags;
		protected int nFromPage;
		protected int nToPage;
		protected int nMinPage;
		protected int nMaxPage;
		protected double[] aMargins;               // left, top, right, bottom in inches
		protected List<IntPtr> aMetaPages;         // PrintMetaPage* of the pages recorded for the preview
		/// <summary>
		/// Unmanaged memory, like sDevMode. Preview shows its window with this placement's showCmd.
		/// </summary>
		protected _winWINDOWPLACEMENT* sPreviewPlacement;
		protected cWindow _PreviewWindow;         // the preview window while a job prints from it
		[ThreadStatic] internal static cPrinter __oPreviewing;   // the printer whose preview window is being created

		public string PreviewCaption;
		public string PrintCaption;
		public string PrintMessage1;
		public string PrintMessage2;
		public string PrintJobTitle;
		public string Print2FileName;
		public bool PromptForFile;
		public bool PromptForPrintDlg;
		public bool PreviewModal;
		public bool PreviewNoZoom;
		public int PreviewZoomMode;
		public uint PreviewPageCount;
		public __Symbol PreviewWindowClass;
		public __Symbol PrintWindowClass;
		public bool Support1ofN;

		/// <summary>cPrinter([oOwner], [oPrintServer]): the system's default printer.</summary>
		public cPrinter(params __Usual[] args) : base(args)
		{
			// Both constructor arguments are optional and taken by position. An argument of the
			// wrong type leaves its field null through the as-casts.
			if (args != null && args.Length > 0)
			{
				oWindowOwner = __Usual.ToObject(args[0]) as cWindow;
			}
			if (args != null && args.Length > 1)
			{
				oPrintServer = __Usual.ToObject(args[1]) as cPrintServer;
			}
			// All four margins start at 0 inches.
			aMargins = new double[4];
			aMetaPages = new List<IntPtr>();
			nMinPage = 1;
			nMaxPage = 0xFFFF;
			nFromPage = 1;
			// The page range starts at 1 to 0xFFFF, the widest the print dialog can carry, so
			// every page is wanted until a range is chosen.
			nToPage = 0xFFFF;
			PreviewPageCount = 1;
			PreviewCaption = "Print Preview";
			PrintCaption = "Printing";
			PrintMessage1 = "Printing page";
			PrintMessage2 = "";
			PrintJobTitle = "Document";
			Print2FileName = "";
			nUnitofMeasure = UNIT_PIXEL;
			// The placement is allocated and zeroed. Its length must equal the struct size, as
			// Windows requires for WINDOWPLACEMENT.
			sPreviewPlacement = (_winWINDOWPLACEMENT*)Marshal.AllocHGlobal(sizeof(_winWINDOWPLACEMENT));
			*sPreviewPlacement = default(_winWINDOWPLACEMENT);
			sPreviewPlacement->length = (uint)sizeof(_winWINDOWPLACEMENT);
			sPreviewPlacement->showCmd = SW_SHOWNORMAL;
			// Runs last, after oWindowOwner is set and the DEVMODE fields exist, because the
			// default-printer dialog is owned by that window.
			SetPrinter2Default();
		}

		// ---- the printer, its DEVMODE and DEVNAMES ----

		public virtual bool IsValid => lIsValid;
		/// <summary>
		/// Enumerates the installed printers on each read and compares names without regard to
		/// case.
		/// </summary>
		public virtual bool AmInstalled => lIsValid && _FindPrinter(cDevice) != null;
		public virtual int Error => (int)nError;
		public virtual int Mode => nMode;
		public virtual bool Busy => nBusy > 0;
		public virtual bool Quit => lQuit;
		public virtual string PrinterName => cDevice ?? "";
		public virtual string PrinterDriver => cDriver ?? "";
		public virtual string PrinterPort => cPort ?? "";
		public virtual cWindow PrintWindow => oPrintWin;
		public virtual _winWINDOWPLACEMENT* PreviewPlacement => sPreviewPlacement;
		public virtual int CurrentPageNumber => nCurrentPage;
		public virtual int LastPageNumber => nLastPage;
		/// <summary>
		/// Example: while page 3 is being printed with no end yet reported, this is 3; once the
		/// server ends after page 7, it is 7.
		/// </summary>
		public virtual int TotalPageCount => nLastPage != 0 ? nLastPage : nCurrentPage;

		public virtual cWindow WindowOwner
		{
			get { return oWindowOwner; }
			set { oWindowOwner = value; }
		}

		public virtual cPrintServer PrintServer
		{
			get { return oPrintServer; }
			set { oPrintServer = value; }
		}

		/// <summary>
		/// A code without its own text comes back as "Printer error " plus its decimal value; 0
		/// gives an empty string.
		/// </summary>
		public virtual string GetErrorText(uint nErrorNo)
		{
			switch (nErrorNo)
			{
				case 0: return "";
				case PE_PRINTERROR: return "The printer could not start the print job.";
				case PE_CANCELLED: return "The print job was cancelled.";
				case PE_BUSY: return "The printer is busy.";
				case PE_NOSERVER: return "There is nothing to print.";
				case PE_SERVERERROR: return "The document could not be printed.";
				case PE_NODC: return "The printer could not be opened.";
				case PE_INVALID: return "No printer is selected.";
				case PE_WRONGMODE: return "The printer is printing or previewing already.";
			}
			return "Printer error " + nErrorNo.ToString();
		}

		/// <summary>Takes the printer of a DEVMODE and DEVNAMES in global memory (as the print dialogs return them).</summary>
		public virtual bool _SetPrinterFromHandles(void* hDevMode, void* hDevNames)
		{
			// Without DEVNAMES there is no printer name, so nothing is changed.
			if (hDevNames == null)
			{
				return false;
			}
			// The global handle must be locked to reach its memory. The wDriverOffset,
			// wDeviceOffset and wOutputOffset offsets are byte offsets from the start of the
			// locked block, and each leads to an ANSI string ending in a null byte.
			byte* pDN = (byte*)VeltaTro.Functions.GlobalLock(hDevNames);
			if (pDN == null)
			{
				return false;
			}
			_winDEVNAMES* sDN = (_winDEVNAMES*)pDN;
			cDriver = Marshal.PtrToStringAnsi((IntPtr)(pDN + sDN->wDriverOffset));
			cDevice = Marshal.PtrToStringAnsi((IntPtr)(pDN + sDN->wDeviceOffset));
			cPort = Marshal.PtrToStringAnsi((IntPtr)(pDN + sDN->wOutputOffset));
			VeltaTro.Functions.GlobalUnlock(hDevNames);
			// The DEVMODE buffer is cleared before it is filled, so fields the source does not set
			// read as zero.
			_AllocDevMode();
			// Only sizeof(_winDEVMODE) bytes are copied, so driver data that follows the public
			// part of a DEVMODE is dropped.
			_winDEVMODE* pDM = hDevMode == null ? null : (_winDEVMODE*)VeltaTro.Functions.GlobalLock(hDevMode);
			if (pDM != null)
			{
				*sDevMode = *pDM;
				VeltaTro.Functions.GlobalUnlock(hDevMode);
			}
			else
			{
				// When no DEVMODE was given, the driver's own DEVMODE for the device is read
				// instead.
				VeltaTro.Functions.DocumentProperties(null, null, cDevice, sDevMode, null, 2u);
			}
			lIsValid = true;
			// The device has changed, so the cached paper size is cleared and the resolution is
			// read again.
			_PrinterChanged();
			return true;
		}

		/// <summary>The DEVMODE and DEVNAMES of the printer in global memory, for the print dialogs.</summary>
		public virtual void* _DevModeHandle()
		{
			if (sDevMode == null)
			{
				return null;
			}
			// The handle belongs to the caller: the dialog takes it, and _FreeHandles on that
			// dialog frees it.
			void* h = VeltaTro.Functions.GlobalAlloc(0x42, (uint)sizeof(_winDEVMODE));
			void* p = VeltaTro.Functions.GlobalLock(h);
			*(_winDEVMODE*)p = *sDevMode;
			VeltaTro.Functions.GlobalUnlock(h);
			return h;
		}

		public virtual void* _DevNamesHandle()
		{
			// Null while no printer is valid, so the dialog then gets no DEVNAMES.
			byte[] aBytes = _DevNamesBytes();
			if (aBytes == null)
			{
				return null;
			}
			void* h = VeltaTro.Functions.GlobalAlloc(0x42, (uint)aBytes.Length);
			Marshal.Copy(aBytes, 0, (IntPtr)VeltaTro.Functions.GlobalLock(h), aBytes.Length);
			VeltaTro.Functions.GlobalUnlock(h);
			return h;
		}

		protected virtual byte[] _DevNamesBytes()
		{
			if (!lIsValid)
			{
				return null;
			}
			// Each name is stored as ANSI bytes ending in a null byte, as DEVNAMES needs.
			byte[] aDriver = Encoding.Default.GetBytes(PrinterDriver + "\0");
			byte[] aDevice = Encoding.Default.GetBytes(PrinterName + "\0");
			byte[] aPort = Encoding.Default.GetBytes(PrinterPort + "\0");
			// The 8-byte header holds four 16-bit values: the driver, device and port offsets,
			// then a fourth value that stays 0.
			byte[] aBytes = new byte[8 + aDriver.Length + aDevice.Length + aPort.Length];
			int nOff = 8;
			ushort[] aOffsets = new ushort[4];
			// Example: an 8-byte driver name plus its null takes 9 bytes at offset 8, so the
			// device name starts at 17 and the port at 17 plus the device's length.
			aOffsets[0] = (ushort)nOff; Array.Copy(aDriver, 0, aBytes, nOff, aDriver.Length); nOff += aDriver.Length;
			aOffsets[1] = (ushort)nOff; Array.Copy(aDevice, 0, aBytes, nOff, aDevice.Length); nOff += aDevice.Length;
			aOffsets[2] = (ushort)nOff; Array.Copy(aPort, 0, aBytes, nOff, aPort.Length);
			// The offsets are written low byte first. The B64DevNames setter reads them back in
			// that same order.
			for (int i = 0; i < 4; i++)
			{
				aBytes[2 * i] = (byte)(aOffsets[i] & 0xFF);
				aBytes[2 * i + 1] = (byte)(aOffsets[i] >> 8);
			}
			return aBytes;
		}

		protected virtual void _AllocDevMode()
		{
			// Allocated only the first time and then reused, so pointers to sDevMode held
			// elsewhere stay valid.
			if (sDevMode == null)
			{
				sDevMode = (_winDEVMODE*)Marshal.AllocHGlobal(sizeof(_winDEVMODE));
			}
			*sDevMode = default(_winDEVMODE);
		}

		protected virtual void _PrinterChanged()
		{
			// A width or length of 0 makes _GetPaper read the paper size again from the printer.
			nPaperWidth = 0;
			nPaperLength = 0;
			_GetPrinterResolution();
		}

		/// <summary>Reads the printer's resolution (from an information context on it).</summary>
		public virtual void _GetPrinterResolution()
		{
			// An information context is enough to query device caps without starting a job. If
			// none can be created, the old resolution is kept.
			void* hIC = CreatePrinterIC();
			if (hIC != null)
			{
				nPrinterDPIX = VeltaTro.Functions.GetDeviceCaps(hIC, LOGPIXELSX);
				nPrinterDPIY = VeltaTro.Functions.GetDeviceCaps(hIC, LOGPIXELSY);
				VeltaTro.Functions.DeleteDC(hIC);
			}
		}

		/// <summary>The system's default printer (what the print dialog returns as its default).</summary>
		public virtual bool SetPrinter2Default()
		{
			cPrintDialog oDlg = new cPrintDialog(new __Usual[] { new __Usual((object)oWindowOwner) });
			oDlg.Flags = PD_RETURNDEFAULT;
			// With PD_RETURNDEFAULT the dialog fills its handles from the default printer without
			// showing itself. The printer is taken only when Show succeeds, and the handles are
			// freed in either case.
			bool lOk = oDlg.Show(SW_SHOWNORMAL) && _SetPrinterFromHandles(oDlg.hDevMode, oDlg.hDevNames);
			oDlg._FreeHandles();
			oDlg.Destroy();
			return lOk;
		}

		/// <summary>The installed printers: {name, port, driver} each.</summary>
		public virtual __Array GetPrinters()
		{
			__Array aPrinters = new __Array(new __Usual[0]);
			uint nNeeded = 0, nCount = 0;
			// The first call passes no buffer, only to learn how many bytes are needed.
			VeltaTro.Functions.EnumPrinters(6u, null, 2u, null, 0u, &nNeeded, &nCount);   // PRINTER_ENUM_LOCAL | CONNECTIONS
			// With no printers, or when the size call fails, the result is an empty array.
			if (nNeeded == 0)
			{
				return aPrinters;
			}
			byte* pBuf = (byte*)Marshal.AllocHGlobal((int)nNeeded);
			if (VeltaTro.Functions.EnumPrinters(6u, null, 2u, pBuf, nNeeded, &nNeeded, &nCount))
			{
				// Entries are laid out back to back at this fixed size. Within an entry, slot 1
				// holds the printer name, slot 3 the port and slot 4 the driver.
				int nSize = 13 * IntPtr.Size + 32;   // PRINTER_INFO_2A
				for (int i = 0; i < nCount; i++)
				{
					IntPtr* p = (IntPtr*)(pBuf + i * nSize);
					VulcanRTFuncs.Functions.AAdd(aPrinters, (__Usual)new __Array(new __Usual[] {
						(__Usual)Marshal.PtrToStringAnsi(p[1]), (__Usual)Marshal.PtrToStringAnsi(p[3]), (__Usual)Marshal.PtrToStringAnsi(p[4]) }));
				}
			}
			Marshal.FreeHGlobal((IntPtr)pBuf);
			return aPrinters;
		}

		protected virtual __Array _FindPrinter(string cName)
		{
			__Array aPrinters = GetPrinters();
			// Returns the first match by name, ignoring case, or null when there is none.
			for (int i = 0; i < (int)VulcanRTFuncs.Functions.ALen(aPrinters); i++)
			{
				__Array aRow = (__Array)__Usual.ToObject(aPrinters.__GetElement(i));
				if (string.Equals((string)aRow.__GetElement(0), cName, StringComparison.OrdinalIgnoreCase))
				{
					return aRow;
				}
			}
			return null;
		}

		public virtual bool SetPrinterByName(string cName, string cPortName)
		{
			__Array aRow = _FindPrinter(cName);
			if (aRow == null)
			{
				return false;
			}
			cDevice = (string)aRow.__GetElement(0);
			// An empty cPortName keeps the port the printer is installed on.
			cPort = VulcanRTFuncs.Functions.Empty(cPortName) ? (string)aRow.__GetElement(1) : cPortName;
			cDriver = (string)aRow.__GetElement(2);
			_AllocDevMode();
			// The printer counts as valid only if the driver filled the DEVMODE; on failure, the
			// names stay changed but lIsValid is false.
			lIsValid = VeltaTro.Functions.DocumentProperties(null, null, cDevice, sDevMode, null, 2u) > 0;
			_PrinterChanged();
			return lIsValid;
		}

		public virtual bool SetPrinterByPort(string cPortName, string cName)
		{
			__Array aPrinters = GetPrinters();
			for (int i = 0; i < (int)VulcanRTFuncs.Functions.ALen(aPrinters); i++)
			{
				__Array aRow = (__Array)__Usual.ToObject(aPrinters.__GetElement(i));
				// The port must match. The name is checked only when one is given, and the first
				// match wins.
				if (string.Equals((string)aRow.__GetElement(1), cPortName, StringComparison.OrdinalIgnoreCase)
					&& (VulcanRTFuncs.Functions.Empty(cName) || string.Equals((string)aRow.__GetElement(0), cName, StringComparison.OrdinalIgnoreCase)))
				{
					return SetPrinterByName((string)aRow.__GetElement(0), cPortName);
				}
			}
			return false;
		}

		public virtual string B64DevMode
		{
			get
			{
				if (sDevMode == null)
				{
					return "";
				}
				// Only the fixed-size part of the DEVMODE is encoded, the same size the setter
				// copies back.
				byte[] aBytes = new byte[sizeof(_winDEVMODE)];
				Marshal.Copy((IntPtr)sDevMode, aBytes, 0, aBytes.Length);
				return Convert.ToBase64String(aBytes);
			}
			set
			{
				if (VulcanRTFuncs.Functions.Empty(value))
				{
					return;
				}
				byte[] aBytes = Convert.FromBase64String(value);
				_AllocDevMode();
				// At most the struct size is copied. A shorter input leaves the remaining fields
				// zero, because _AllocDevMode has just cleared them. lIsValid is not changed here.
				Marshal.Copy(aBytes, 0, (IntPtr)sDevMode, Math.Min(aBytes.Length, sizeof(_winDEVMODE)));
				_PrinterChanged();
			}
		}

		public virtual string B64DevNames
		{
			get
			{
				byte[] aBytes = _DevNamesBytes();
				return aBytes == null ? "" : Convert.ToBase64String(aBytes);
			}
			set
			{
				if (VulcanRTFuncs.Functions.Empty(value))
				{
					return;
				}
				byte[] aBytes = Convert.FromBase64String(value);
				// Reads an ANSI string from a byte offset up to its null byte or the end of the
				// buffer.
				Func<int, string> Str = nOff => {
					int nEnd = nOff;
					while (nEnd < aBytes.Length && aBytes[nEnd] != 0) nEnd++;
					return Encoding.Default.GetString(aBytes, nOff, nEnd - nOff);
				};
				// The three offsets are read low byte first from the header that _DevNamesBytes
				// writes.
				cDriver = Str(aBytes[0] | aBytes[1] << 8);
				cDevice = Str(aBytes[2] | aBytes[3] << 8);
				cPort = Str(aBytes[4] | aBytes[5] << 8);
				lIsValid = true;
				_PrinterChanged();
			}
		}

		/// <summary>cPrinter's print server's configuration: a DEVMODE and a DEVNAMES, each in Base64.</summary>
		public virtual bool SetPrinterConfig(string cB64Mode, string cB64Names)
		{
			// The names are set first, so that the DEVMODE set last triggers the final
			// _PrinterChanged, and the resolution is then read with both in place.
			B64DevNames = cB64Names;
			B64DevMode = cB64Mode;
			return lIsValid;
		}

		public virtual uint DeviceModeFields => sDevMode == null ? 0u : sDevMode->dmFields;

		public virtual bool PrinterSupportsFeature(uint nFeature)
		{
			// The capability queried with 1 returns a bit mask, and the result is true when any
			// bit of nFeature is set in it.
			return (VeltaTro.Functions.DeviceCapabilities(PrinterName, PrinterPort, 1, null, null) & (int)nFeature) != 0;
		}

		public virtual int GetDeviceCaps(int nIndex)
		{
			void* hIC = CreatePrinterIC();
			if (hIC == null)
			{
				return 0;
			}
			int nResult = VeltaTro.Functions.GetDeviceCaps(hIC, nIndex);
			VeltaTro.Functions.DeleteDC(hIC);
			return nResult;
		}

		/// <summary>An information context on the printer, with its DEVMODE (the caller deletes it).</summary>
		public virtual void* CreatePrinterIC()
		{
			// The DC is created with the current DEVMODE, so the resolution and paper size it
			// reports follow orientation and paper changes.
			return lIsValid ? VeltaTro.Functions.CreateIC(cDriver, cDevice, cPort, sDevMode) : null;
		}

		/// <summary>Hands a changed DEVMODE (paper, orientation, bin) to the printer DC of the job running.</summary>
		public virtual bool ResetDC()
		{
			// The cached paper size is cleared even when there is no job, so the next PaperWidth
			// or PaperLength read sees the new settings.
			nPaperWidth = 0;
			nPaperLength = 0;
			if (hPrinterDC == null)
			{
				return true;
			}
			// A null result means the DEVMODE was not accepted; the DC then keeps its old
			// settings.
			if (VeltaTro.Functions.ResetDC(hPrinterDC, sDevMode) == null)
			{
				return false;
			}
			// The mapping is set again only when drawing goes straight to the printer DC; a page
			// metafile gets its mapping when the next page begins.
			if (_hDC == hPrinterDC)
			{
				_SetMapping();
			}
			return true;
		}

		// ---- DEVMODE settings ----

		protected virtual short _DM(int nField) => sDevMode == null ? (short)0 : ((short*)&sDevMode->dmOrientation)[nField];

		/// <summary>
		/// nField counts 16-bit fields from dmOrientation: 0 orientation, 1 paper size, 2 length, 3
		/// width, 5 copies, 6 source, 8 color, 9 duplex, 12 collate, as used by the properties
		/// below. Setting a field also marks it valid in dmFields and clears the cached paper size.
		/// </summary>
		protected virtual void _SetDM(int nField, uint nFlag, int nValue)
		{
			if (sDevMode == null)
			{
				return;
			}
			((short*)&sDevMode->dmOrientation)[nField] = (short)nValue;
			// Without its dmFields bit, the driver may ignore the new value.
			sDevMode->dmFields |= nFlag;
			nPaperWidth = 0;
			nPaperLength = 0;
		}

		public virtual bool LandScape
		{
			// The DEVMODE codes used here are 2 for landscape and 1 for portrait; an empty DEVMODE
			// (0) reads as portrait.
			get { return _DM(0) == 2; }
			set { _SetDM(0, DM_ORIENTATION, value ? 2 : 1); }
		}

		public virtual int PaperSize
		{
			get { return _DM(1); }
			set { _SetDM(1, DM_PAPERSIZE, value); }
		}

		/// <summary>The paper's length and width in 1/10 mm, for a paper of the user's size (DMPAPER_USER).</summary>
		public virtual int DMPaperLength
		{
			get { return _DM(2); }
			set { _SetDM(2, DM_PAPERLENGTH, value); }
		}

		public virtual int DMPaperWidth
		{
			get { return _DM(3); }
			set { _SetDM(3, DM_PAPERWIDTH, value); }
		}

		public virtual int Copies
		{
			// A DEVMODE with copies unset (0) reads as 1.
			get { return Math.Max(1, (int)_DM(5)); }
			set { _SetDM(5, DM_COPIES, value); }
		}

		public virtual int DefaultPaperSource
		{
			get { return _DM(6); }
			set { _SetDM(6, DM_DEFAULTSOURCE, value); }
		}

		public virtual bool Color
		{
			get { return _DM(8) == 2; }
			// Color is stored as 2 for color and 1 for monochrome; any other value reads as false.
			set { _SetDM(8, DM_COLOR, value ? 2 : 1); }
		}

		public virtual int Duplex
		{
			get { return _DM(9); }
			set { _SetDM(9, DM_DUPLEX, value); }
		}

		public virtual bool CollateCopies
		{
			get { return _DM(12) == 1; }
			// Collate is stored as 1 for on and 0 for off.
			set { _SetDM(12, DM_COLLATE, value ? 1 : 0); }
		}

		public virtual string FormName
		{
			get { return sDevMode == null ? "" : Marshal.PtrToStringAnsi((IntPtr)sDevMode->dmFormName); }
			set
			{
				if (sDevMode == null)
				{
					return;
				}
				// The form name is a fixed 32-byte ANSI field: at most 31 bytes are copied, and
				// the rest, including the last byte, is zeroed so the name always ends in a null
				// byte. A longer name is cut short.
				byte[] aName = Encoding.Default.GetBytes(value ?? "");
				for (int i = 0; i < 32; i++)
				{
					sDevMode->dmFormName[i] = i < aName.Length && i < 31 ? aName[i] : (byte)0;
				}
				sDevMode->dmFields |= DM_FORMNAME;
				nPaperWidth = 0;
				nPaperLength = 0;
			}
		}

		// ---- papers and bins ----

		/// <summary>The printer's papers: {name, DMPAPER number, width, length} each, the sizes in 1/10 mm.</summary>
		public virtual __Array GetPaperSizes()
		{
			__Array aPapers = new __Array(new __Usual[0]);
			// The first call, with no buffers, only returns the count. A count of 0 or less (an
			// error) gives an empty array.
			int nCount = VeltaTro.Functions.DeviceCapabilities(PrinterName, PrinterPort, DC_PAPERS, null, sDevMode);
			if (nCount <= 0)
			{
				return aPapers;
			}
			// The buffers live on the stack and are sized from the count, 64 bytes per paper name.
			// A printer reporting very many papers uses that much stack.
			short* pIDs = stackalloc short[nCount];
			byte* pNames = stackalloc byte[64 * nCount];
			_winPOINT* pSizes = stackalloc _winPOINT[nCount];
			// The three queries return the paper numbers, names and sizes in the same order, so
			// index i describes one paper in all three buffers.
			VeltaTro.Functions.DeviceCapabilities(PrinterName, PrinterPort, DC_PAPERS, pIDs, sDevMode);
			VeltaTro.Functions.DeviceCapabilities(PrinterName, PrinterPort, DC_PAPERNAMES, pNames, sDevMode);
			VeltaTro.Functions.DeviceCapabilities(PrinterName, PrinterPort, DC_PAPERSIZE, pSizes, sDevMode);
			for (int i = 0; i < nCount; i++)
			{
				string cName = Marshal.PtrToStringAnsi((IntPtr)(pNames + 64 * i));
				// A name that fills all 64 bytes has no terminating null byte, so the read may run
				// into the next entry; the string is therefore cut back to 64 characters.
				if (cName.Length > 64)
				{
					cName = cName.Substring(0, 64);
				}
				VulcanRTFuncs.Functions.AAdd(aPapers, (__Usual)new __Array(new __Usual[] {
					(__Usual)cName, (__Usual)(int)pIDs[i], (__Usual)pSizes[i].x, (__Usual)pSizes[i].y }));
			}
			return aPapers;
		}

		/// <summary>The printer's paper bins: {name, DMBIN number} each.</summary>
		public virtual __Array GetPaperBins()
		{
			__Array aBins = new __Array(new __Usual[0]);
			int nCount = VeltaTro.Functions.DeviceCapabilities(PrinterName, PrinterPort, DC_BINS, null, sDevMode);
			if (nCount <= 0)
			{
				return aBins;
			}
			short* pIDs = stackalloc short[nCount];
			// Bin names take 24 bytes each, and a name that fills all 24 is cut back to 24
			// characters in the same way.
			byte* pNames = stackalloc byte[24 * nCount];
			VeltaTro.Functions.DeviceCapabilities(PrinterName, PrinterPort, DC_BINS, pIDs, sDevMode);
			VeltaTro.Functions.DeviceCapabilities(PrinterName, PrinterPort, DC_BINNAMES, pNames, sDevMode);
			for (int i = 0; i < nCount; i++)
			{
				string cName = Marshal.PtrToStringAnsi((IntPtr)(pNames + 24 * i));
				VulcanRTFuncs.Functions.AAdd(aBins, (__Usual)new __Array(new __Usual[] { (__Usual)(cName.Length > 24 ? cName.Substring(0, 24) : cName), (__Usual)(int)pIDs[i] }));
			}
			return aBins;
		}

		/// <summary>The size of a paper (portrait) in 1/10 mm, as its caller converts it; null when the printer has no such paper.</summary>
		public virtual cDimension GetPaperSize(int nPaper)
		{
			__Array aPapers = GetPaperSizes();
			for (int i = 0; i < (int)VulcanRTFuncs.Functions.ALen(aPapers); i++)
			{
				__Array aRow = (__Array)__Usual.ToObject(aPapers.__GetElement(i));
				if ((int)aRow.__GetElement(1) == nPaper)
				{
					// The size is returned in raw 1/10 mm, unlike GetFormSize.
					return new cDimension(aRow.__GetElement(2), aRow.__GetElement(3));
				}
			}
			return null;
		}

		/// <summary>The size of a paper named (a form) in the unit of measure; null when there is none.</summary>
		public virtual cDimension GetFormSize(string cFormName)
		{
			__Array aPapers = GetPaperSizes();
			for (int i = 0; i < (int)VulcanRTFuncs.Functions.ALen(aPapers); i++)
			{
				__Array aRow = (__Array)__Usual.ToObject(aPapers.__GetElement(i));
				// Form names are compared without case and without surrounding spaces; a null name
				// is treated as empty.
				if (string.Equals(((string)aRow.__GetElement(0)).Trim(), (cFormName ?? "").Trim(), StringComparison.OrdinalIgnoreCase))
				{
					// Example: a 2100 x 2970 form in device pixels at 600 dpi comes back as 2100 *
					// 600 / 254 ≈ 4961 by 2970 * 600 / 254 ≈ 7016.
					return new cDimension((__Usual)(int)Math.Round(_FromTenthMM((int)aRow.__GetElement(2), true)), (__Usual)(int)Math.Round(_FromTenthMM((int)aRow.__GetElement(3), false)));
				}
			}
			return null;
		}

		// ---- sizes in the unit of measure ----

		/// <summary>A length in 1/10 mm in the unit of measure (device pixels: at the printer's resolution).</summary>
		public virtual double _FromTenthMM(double nTenthMM, bool lHorz)
		{
			// A unit whose UnitsPerInch is 0 means device pixels, and the printer's resolution for
			// the given axis is used instead.
			int nUPI = UnitsPerInch(nUnitofMeasure);
			if (nUPI == 0)
			{
				nUPI = lHorz ? nPrinterDPIX : nPrinterDPIY;
			}
			// Example: 254 tenths of a millimetre is one inch, so at 600 dpi it gives 600.0. With
			// no resolution read yet it gives 0.
			return nTenthMM * nUPI / 254.0;
		}

		protected virtual double _ToInches(double nValue, bool lHorz)
		{
			int nUPI = UnitsPerInch(nUnitofMeasure);
			if (nUPI == 0)
			{
				// The Math.Max keeps this from dividing by zero before the resolution is known.
				// Such a value then reads as if the printer had 1 dpi.
				nUPI = Math.Max(1, lHorz ? nPrinterDPIX : nPrinterDPIY);
			}
			return nValue / nUPI;
		}

		protected virtual double _FromInches(double nInches, bool lHorz)
		{
			// Inches become tenths of a millimetre (times 254), and _FromTenthMM then converts
			// them to the unit.
			return _FromTenthMM(nInches * 254.0, lHorz);
		}

		/// <summary>Reads the paper's size (1/10 mm, as oriented) from the printer.</summary>
		protected virtual void _GetPaper()
		{
			// Both values are cached until something clears them. Any zero, even one left by a
			// failed read, makes the printer be queried again.
			if (nPaperWidth != 0 && nPaperLength != 0)
			{
				return;
			}
			void* hIC = CreatePrinterIC();
			if (hIC == null)
			{
				return;
			}
			// The Math.Max keeps a printer reporting 0 dpi from causing a division by zero.
			int nDX = Math.Max(1, VeltaTro.Functions.GetDeviceCaps(hIC, LOGPIXELSX));
			int nDY = Math.Max(1, VeltaTro.Functions.GetDeviceCaps(hIC, LOGPIXELSY));
			// Example: a physical width of 4960 pixels at 600 dpi gives 4960 * 254 / 600 ≈ 2099.7,
			// stored as 2100. Because the caps come from the current DEVMODE, a landscape page
			// gives the swapped size.
			nPaperWidth = (int)Math.Round(VeltaTro.Functions.GetDeviceCaps(hIC, PHYSICALWIDTH) * 254.0 / nDX);
			nPaperLength = (int)Math.Round(VeltaTro.Functions.GetDeviceCaps(hIC, PHYSICALHEIGHT) * 254.0 / nDY);
			VeltaTro.Functions.DeleteDC(hIC);
		}

		public virtual __VOFloat PaperWidth
		{
			get { _GetPaper(); return _FromTenthMM(nPaperWidth, true); }
		}

		public virtual __VOFloat PaperLength
		{
			get { _GetPaper(); return _FromTenthMM(nPaperLength, false); }
		}

		public virtual __VOFloat PrintAreaWidth
		{
			// Example: 8.5-inch paper with 1-inch left and right margins leaves 6.5 inches, in the
			// current unit.
			get { return (double)PaperWidth - (double)LeftMargin - (double)RightMargin; }
		}

		public virtual __VOFloat PrintAreaLength
		{
			get { return (double)PaperLength - (double)TopMargin - (double)BottomMargin; }
		}

		protected virtual double _Extent(ushort nCap, bool lHorz)
		{
			int nExtent = VeltaTro.Functions.DeviceCapabilities(PrinterName, PrinterPort, nCap, null, sDevMode);
			// The driver packs the extent into one value: width in the low 16 bits and length in
			// the high 16 bits, both in 1/10 mm.
			return _FromTenthMM(lHorz ? (nExtent & 0xFFFF) : ((nExtent >> 16) & 0xFFFF), lHorz);
		}

		public virtual __VOFloat MinPaperWidth => _Extent(DC_MINEXTENT, true);
		public virtual __VOFloat MinPaperLength => _Extent(DC_MINEXTENT, false);
		public virtual __VOFloat MaxPaperWidth => _Extent(DC_MAXEXTENT, true);
		public virtual __VOFloat MaxPaperLength => _Extent(DC_MAXEXTENT, false);

		public virtual __VOFloat LeftMargin
		{
			// Margins are kept in inches, so they keep their meaning when the unit of measure
			// changes, as ShowPageSetupDlg does for a moment.
			get { return _FromInches(aMargins[0], true); }
			set { aMargins[0] = _ToInches(value, true); }
		}

		public virtual __VOFloat TopMargin
		{
			get { return _FromInches(aMargins[1], false); }
			set { aMargins[1] = _ToInches(value, false); }
		}

		public virtual __VOFloat RightMargin
		{
			get { return _FromInches(aMargins[2], true); }
			set { aMargins[2] = _ToInches(value, true); }
		}

		public virtual __VOFloat BottomMargin
		{
			get { return _FromInches(aMargins[3], false); }
			set { aMargins[3] = _ToInches(value, false); }
		}

		/// <summary>The printer's resolution, also while its pages are recorded on a metafile or shown.</summary>
		public override int LogicalPixelsPerInchX => nPrinterDPIX;
		public override int LogicalPixelsPerInchY => nPrinterDPIY;

		public override bool _SetMapping()
		{
			bool lOk = base._SetMapping();
			int nUPI = UnitsPerInch(nUnitofMeasure);
			// Gives the number of logical units per device pixel, at least 1. Example: with a unit
			// of 1200 per inch, a 600 dpi printer and a scale of 1, this is 2. Device pixels or a
			// resolution not yet read give 1.
			nLogPixelPerDevPixelX = nUPI == 0 || nPrinterDPIX == 0 ? 1 : Math.Max(1, (int)(nUPI / (nPrinterDPIX * nXScale)));
			nLogPixelPerDevPixelY = nUPI == 0 || nPrinterDPIY == 0 ? 1 : Math.Max(1, (int)(nUPI / (nPrinterDPIY * nYScale)));
			return lOk;
		}

		// ---- print dialog settings ----

		public virtual uint PrintDlgFlags
		{
			get { return nPrintDlgFlags; }
			set { nPrintDlgFlags = value; }
		}

		protected virtual bool _Flag(uint nFlag) => (nPrintDlgFlags & nFlag) != 0;

		protected virtual void _SetFlag(uint nFlag, bool lSet)
		{
			// Sets or clears only the given bits and keeps all the others.
			nPrintDlgFlags = lSet ? nPrintDlgFlags | nFlag : nPrintDlgFlags & ~nFlag;
		}

		public virtual bool Allpages
		{
			get { return !_Flag(PD_SELECTION | PD_PAGENUMS); }
			// Setting true clears both range bits; setting false does nothing, since the choice
			// between a selection and a page range is left to Selection and PageNums.
			set { if (value) _SetFlag(PD_SELECTION | PD_PAGENUMS, false); }
		}

		public virtual bool Selection
		{
			get { return _Flag(PD_SELECTION); }
			// Selection and PageNums exclude each other: setting either one clears the other's bit
			// first.
			set { _SetFlag(PD_PAGENUMS, false); _SetFlag(PD_SELECTION, value); }
		}

		public virtual bool PageNums
		{
			get { return _Flag(PD_PAGENUMS); }
			set { _SetFlag(PD_SELECTION, false); _SetFlag(PD_PAGENUMS, value); }
		}

		public virtual bool NoSelection
		{
			get { return _Flag(PD_NOSELECTION); }
			set { _SetFlag(PD_NOSELECTION, value); }
		}

		public virtual bool NoPageNums
		{
			get { return _Flag(PD_NOPAGENUMS); }
			set { _SetFlag(PD_NOPAGENUMS, value); }
		}

		public virtual bool Print2File
		{
			get { return _Flag(PD_PRINTTOFILE); }
			set { _SetFlag(PD_PRINTTOFILE, value); }
		}

		public virtual bool HidePrint2File
		{
			get { return _Flag(PD_HIDEPRINTTOFILE); }
			set { _SetFlag(PD_HIDEPRINTTOFILE, value); }
		}

		public virtual bool DisablePrint2File
		{
			get { return _Flag(PD_DISABLEPRINTTOFILE); }
			set { _SetFlag(PD_DISABLEPRINTTOFILE, value); }
		}

		public virtual int FromPage
		{
			get { return nFromPage; }
			set { nFromPage = value; }
		}

		public virtual int ToPage
		{
			get { return nToPage; }
			set { nToPage = value; }
		}

		public virtual int MinPage
		{
			get { return nMinPage; }
			set { nMinPage = value; }
		}

		public virtual int MaxPage
		{
			get { return nMaxPage; }
			set { nMaxPage = value; }
		}

		/// <summary>The print dialog on this printer: false when it is cancelled.</summary>
		public virtual bool ShowPrintDlg()
		{
			cPrintDialog oDlg = new cPrintDialog(new __Usual[] { new __Usual((object)oWindowOwner) });
			oDlg.Flags = nPrintDlgFlags & ~PD_RETURNDEFAULT;
			oDlg.hDevMode = _DevModeHandle();
			oDlg.hDevNames = _DevNamesHandle();
			// The dialog holds 16-bit page numbers, so each value is clamped: -1 becomes 0 and
			// 70000 becomes 0xFFFF.
			oDlg.MinPage = (ushort)Math.Max(0, Math.Min(0xFFFF, nMinPage));
			oDlg.MaxPage = (ushort)Math.Max(0, Math.Min(0xFFFF, nMaxPage));
			oDlg.FromPage = (ushort)Math.Max(0, Math.Min(0xFFFF, nFromPage));
			oDlg.ToPage = (ushort)Math.Max(0, Math.Min(0xFFFF, nToPage));
			oDlg.Copies = (ushort)Copies;
			// The server is told just before the dialog opens, for instance to set the page range
			// fields above.
			if (oPrintServer != null)
			{
				oPrintServer.OnPrintDlgShow();
			}
			bool lOk = oDlg.Show(SW_SHOWNORMAL);
			if (lOk)
			{
				// The dialog can change printer, DEVMODE, flags, range and copies. All are read
				// back, and copies are at least 1.
				_SetPrinterFromHandles(oDlg.hDevMode, oDlg.hDevNames);
				nPrintDlgFlags = oDlg.Flags;
				nFromPage = oDlg.FromPage;
				nToPage = oDlg.ToPage;
				Copies = Math.Max(1, (int)oDlg.Copies);
			}
			else
			{
				// A dialog error of 0 means the user cancelled.
				nError = oDlg.Error == 0 ? PE_CANCELLED : oDlg.Error;
			}
			oDlg._FreeHandles();
			oDlg.Destroy();
			return lOk;
		}

		/// <summary>The print setup: the print dialog's setup page.</summary>
		public virtual bool ShowSetupDlg()
		{
			uint nOld = nPrintDlgFlags;
			// The setup page is shown through the same dialog by adding this flag only for this
			// call.
			nPrintDlgFlags |= 0x40;   // PD_PRINTSETUP
			bool lOk = ShowPrintDlg();
			// On success the dialog's returned flags are kept, without the setup flag; on cancel
			// the previous flags come back unchanged.
			nPrintDlgFlags = lOk ? nPrintDlgFlags & ~0x40u : nOld;
			return lOk;
		}

		/// <summary>The page setup dialog on this printer: paper, orientation, bin and margins.</summary>
		public virtual bool ShowPageSetupDlg()
		{
			cPageSetupDialog oDlg = new cPageSetupDialog(new __Usual[] { new __Usual((object)oWindowOwner) });
			// The dialog's margins are in hundredths of a millimetre.
			oDlg.Flags = 0x8;   // PSD_INHUNDREDTHSOFMILLIMETERS
			oDlg.hDevMode = _DevModeHandle();
			oDlg.hDevNames = _DevNamesHandle();
			int nOldUnit = nUnitofMeasure;
			// The unit switches to hundredths of a millimetre here, so the margin properties read
			// and write the dialog's values directly. It is set back further down on both paths.
			nUnitofMeasure = UNIT_HIMETRIC;
			// Example: a 1-inch left margin is passed as 2540.
			oDlg.Margins = new cBoundingBox(new __Usual[] { (__Usual)(int)(double)LeftMargin, (__Usual)(int)(double)TopMargin, (__Usual)(int)(double)RightMargin, (__Usual)(int)(double)BottomMargin });
			bool lOk = oDlg.Show(SW_SHOWNORMAL);
			if (lOk)
			{
				_SetPrinterFromHandles(oDlg.hDevMode, oDlg.hDevNames);
				cBoundingBox oMargins = oDlg.Margins;
				// Setting the margins converts the dialog's values back to inches while the unit
				// is still hundredths of a millimetre.
				LeftMargin = oMargins.Left;
				TopMargin = oMargins.Top;
				RightMargin = oMargins.Right;
				BottomMargin = oMargins.Bottom;
			}
			else
			{
				nError = oDlg.Error == 0 ? PE_CANCELLED : oDlg.Error;
			}
			// Restored only after the margins are stored; restoring it earlier would read the
			// dialog's values in the wrong unit.
			nUnitofMeasure = nOldUnit;
			oDlg._FreeHandles();
			oDlg.Destroy();
			return lOk;
		}

		// ---- print jobs ----

		/// <summary>Prints the print server's document: the print window (PrintWindowClass, else cPrintMsgDialog)
		/// starts the job (_PrintStart) once it is shown.</summary>
		public virtual bool Print()
		{
			if (!lIsValid)
			{
				nError = PE_INVALID;
				return false;
			}
			// PM_PRINTFROMPREVIEW is allowed because _PreviewEnd sets it before calling Print to
			// print the recorded pages.
			if (nMode != PM_IDLE && nMode != PM_PRINTFROMPREVIEW)
			{
				nError = PE_WRONGMODE;
				return false;
			}
			// The print dialog is offered only for a new job, not when printing from the preview.
			if (PromptForPrintDlg && nMode == PM_IDLE && !ShowPrintDlg())
			{
				return false;
			}
			// From the preview this is not a new job: the server is not started again, and nMode
			// stays PM_PRINTFROMPREVIEW, so _PrintStart plays the recorded pages.
			if (!_PrintInit(PM_PRINT, nMode == PM_IDLE))
			{
				return false;
			}
			// A symbol built from null stands for "no class set", and the default print message
			// window is then used.
			if (PrintWindowClass != new __Symbol((string)null))
			{
				oPrintWin = (cWindow)VulcanRTFuncs.Functions.CreateInstance(new __Usual[] { (__Usual)PrintWindowClass, new __Usual((object)oWindowOwner), new __Usual((object)this) });
			}
			else
			{
				oPrintWin = new cPrintMsgDialog(new __Usual[] { new __Usual((object)oWindowOwner), new __Usual((object)this) });
			}
			// This method returns once the window is shown. _PrintStart, started from that window,
			// does the printing, so true here does not mean the job has printed.
			oPrintWin.Show(SW_SHOWNORMAL);
			return true;
		}

		/// <summary>Prepares a job: the printer DC (an information context for a preview or an export) and,
		/// for a new job, the print server's start.</summary>
		public virtual bool _PrintInit(int nAction, bool lNewJob)
		{
			// Only a new job needs a server. A job from the preview uses the server the preview
			// already started.
			if (oPrintServer == null && lNewJob)
			{
				nError = PE_NOSERVER;
				return false;
			}
			nError = 0;
			lQuit = false;
			if (lNewJob)
			{
				// Page counters reset only for a new job, so a print from the preview keeps the
				// preview's count.
				nMode = nAction;
				nCurrentPage = 0;
				nLastPage = 0;
			}
			// A real DC is needed only for printing. Previews and exports lay out on an
			// information context, so nothing reaches the printer.
			hPrinterDC = nAction == PM_PRINT ? VeltaTro.Functions.CreateDC(cDriver, cDevice, cPort, sDevMode) : CreatePrinterIC();
			if (hPrinterDC == null)
			{
				nError = PE_NODC;
				// Only a new job falls back to idle; a job from the preview keeps its mode.
				if (lNewJob)
				{
					nMode = PM_IDLE;
				}
				return false;
			}
			// The resolution is read again and _hDC is mapped before any drawing, so units convert
			// at this printer's resolution.
			_GetPrinterResolution();
			_hDC = hPrinterDC;
			_SetMapping();
			if (lNewJob)
			{
				// Set before PrintStart, so the _Terminate below still calls PrintEnd when
				// PrintStart fails.
				lServerStarted = true;
				if (oPrintServer.PrintStart() == cPrintServer.PS_ERROR)
				{
					nError = PE_SERVERERROR;
					_Terminate(true);
					return false;
				}
			}
			return true;
		}

		/// <summary>Runs the print job started by Print(): each page the print server draws (or, printing from
		/// the preview, each page recorded) goes onto the printer between StartPage and EndPage.</summary>
		public virtual bool _PrintStart()
		{
			if (hPrinterDC == null)
			{
				nError = PE_NODC;
				return false;
			}
			// Raised for the whole run, so Terminate during printing only sets lQuit and the loop
			// stops at its next page.
			nBusy++;
			_winDOCINFO sDI = default(_winDOCINFO);
			sDI.cbSize = sizeof(_winDOCINFO);
			IntPtr pName = Marshal.StringToHGlobalAnsi(PrintJobTitle ?? "");
			// Output goes to a file only when print-to-file is on and a file name is set;
			// otherwise lpszOutput stays null and the printer receives the job.
			IntPtr pOutput = Print2File && !VulcanRTFuncs.Functions.Empty(Print2FileName) ? Marshal.StringToHGlobalAnsi(Print2FileName) : IntPtr.Zero;
			sDI.lpszDocName = (byte*)pName;
			sDI.lpszOutput = (byte*)pOutput;
			bool lOk = VeltaTro.Functions.StartDoc(hPrinterDC, &sDI) > 0;
			// StartDoc has used the ANSI copies by now, so they are freed whether or not it
			// succeeded.
			Marshal.FreeHGlobal(pName);
			if (pOutput != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(pOutput);
			}
			if (!lOk)
			{
				nError = PE_PRINTERROR;
				nBusy--;
				return false;
			}
			// From the preview, the pages already recorded are played back. Otherwise the server
			// draws each page again.
			lOk = nMode == PM_PRINTFROMPREVIEW ? _PrintRecordedPages() : _PrintPages();
			if (lOk)
			{
				VeltaTro.Functions.EndDoc(hPrinterDC);
			}
			else
			{
				VeltaTro.Functions.AbortDoc(hPrinterDC);
			}
			nBusy--;
			if (lOk)
			{
				// _Terminate runs here only on success: it ends the print window and, from the
				// preview, returns to the preview.
				_Terminate(true);
			}
			return lOk;
		}

		/// <summary>Whether a page goes to the printer: all pages, or those of the page range chosen.</summary>
		public virtual bool _PageWanted(int nPage)
		{
			// Without PageNums every page is wanted. Example: for range 2 to 4, pages 2, 3 and 4
			// are wanted and page 5 is not.
			return !PageNums || (nPage >= nFromPage && nPage <= nToPage);
		}

		protected virtual void _ShowPageNo(int nPage)
		{
			// Only the default print message window shows page numbers; windows of other classes
			// are not told.
			cPrintMsgDialog oMsg = oPrintWin as cPrintMsgDialog;
			if (oMsg != null)
			{
				oMsg.SetPageNo(new __Usual[] { (__Usual)nPage });
			}
		}

		protected virtual bool _PrintPages()
		{
			// The loop runs until the server ends the document, an error or a cancel occurs, or
			// the page range is passed.
			for (int nPage = 1; ; nPage++)
			{
				if (lQuit)
				{
					nError = PE_CANCELLED;
					return false;
				}
				// Pages past the range are not asked for. Example: with range 2 to 3, page 4 ends
				// the job before PrintSetPage(4).
				if (PageNums && nPage > nToPage)
				{
					return true;
				}
				// PS_END or any other value other than PS_CONTINUE from PrintSetPage means there
				// is no such page, so the last page is the one before it.
				int nStatus = oPrintServer.PrintSetPage(nPage);
				if (nStatus == cPrintServer.PS_ERROR)
				{
					nError = PE_SERVERERROR;
					return false;
				}
				if (nStatus != cPrintServer.PS_CONTINUE)
				{
					nLastPage = nPage - 1;
					return true;
				}
				// Every page up to the range is drawn, so the server advances through the
				// document; only wanted pages reach the printer.
				bool lWanted = _PageWanted(nPage);
				nCurrentPage = nPage;
				_ShowPageNo(nPage);
				if (lWanted)
				{
					VeltaTro.Functions.StartPage(hPrinterDC);
					_hDC = hPrinterDC;
				}
				else
				{
					_hDC = VeltaTro.Functions.CreateEnhMetaFile(hPrinterDC, IntPtr.Zero, null, IntPtr.Zero);   // laid out, not printed
				}
				_SetMapping();
				nStatus = oPrintServer.PrintPageBody();
				// Runs while _hDC is still this page's DC, before the page or metafile is closed.
				_ReleaseObjects();
				if (lWanted)
				{
					VeltaTro.Functions.EndPage(hPrinterDC);
				}
				else
				{
					VeltaTro.Functions.DeleteEnhMetaFile(VeltaTro.Functions.CloseEnhMetaFile(_hDC));
				}
				// After each page, _hDC points at the printer DC again.
				_hDC = hPrinterDC;
				if (nStatus == cPrintServer.PS_ERROR)
				{
					nError = PE_SERVERERROR;
					return false;
				}
				// PrintPageBody returning PS_END makes this page the last one.
				if (nStatus == cPrintServer.PS_END)
				{
					nLastPage = nPage;
					return true;
				}
			}
		}

		protected virtual bool _PrintRecordedPages()
		{
			// All pages not yet seen are recorded first, so the whole document is in aMetaPages
			// before any is printed.
			while (_RecordPage())
			{
			}
			for (int i = 0; i < aMetaPages.Count; i++)
			{
				if (lQuit)
				{
					nError = PE_CANCELLED;
					return false;
				}
				PrintMetaPage* sPage = (PrintMetaPage*)aMetaPages[i];
				// Recorded pages carry their own number, so the page range applies just as in
				// _PrintPages.
				if (!_PageWanted(sPage->nPageNo))
				{
					continue;
				}
				_ShowPageNo(sPage->nPageNo);
				VeltaTro.Functions.StartPage(hPrinterDC);
				// The metafile was recorded against the printer's information context, so it plays
				// back at the same size on the printer DC.
				VeltaTro.Functions.PlayEnhMetaFile(hPrinterDC, sPage->hMetaFile, null);
				VeltaTro.Functions.EndPage(hPrinterDC);
			}
			return true;
		}

		// ---- preview ----

		/// <summary>Shows the print server's document in the preview window (PreviewWindowClass, else
		/// cPrintPreviewDialog), which asks for the pages it shows (_GetMetaPage).</summary>
		public virtual bool Preview()
		{
			if (!lIsValid)
			{
				nError = PE_INVALID;
				return false;
			}
			// A preview runs only from idle: a print or export from the preview returns to the
			// preview, not to a second one.
			if (nMode != PM_IDLE)
			{
				nError = PE_WRONGMODE;
				return false;
			}
			if (!_PrintInit(PM_PREVIEW, true))
			{
				return false;
			}
			lPreviewDone = false;
			// Set only while the window is constructed, and cleared in finally even if
			// construction throws.
			__oPreviewing = this;
			try
			{
				if (PreviewWindowClass != new __Symbol((string)null))
				{
					oPrintWin = (cWindow)VulcanRTFuncs.Functions.CreateInstance(new __Usual[] { (__Usual)PreviewWindowClass, new __Usual((object)oWindowOwner), new __Usual((object)this) });
				}
				else
				{
					oPrintWin = new cPrintPreviewDialog(new __Usual[] { new __Usual((object)oWindowOwner), new __Usual((object)this) });
				}
			}
			finally
			{
				__oPreviewing = null;
			}
			// Kept so that a print started from this preview can give the preview window back to
			// oPrintWin when it ends.
			_PreviewWindow = oPrintWin;
			// The preview opens with the saved placement's show state, which starts out as
			// SW_SHOWNORMAL.
			oPrintWin.Show((int)sPreviewPlacement->showCmd);
			return true;
		}

		/// <summary>Records the next page of the preview on a metafile; false when there is none.</summary>
		public virtual bool _RecordPage()
		{
			// No page once the server has ended the document, while no DC exists, or without a
			// server.
			if (lPreviewDone || hPrinterDC == null || oPrintServer == null)
			{
				return false;
			}
			// Pages are recorded in order: the next number is always the count plus one.
			int nPage = aMetaPages.Count + 1;
			// Prevents the preview from ending or restarting while the server draws this page.
			nBusy++;
			int nStatus = oPrintServer.PrintSetPage(nPage);
			// Here any value other than PS_CONTINUE ends the preview, and PS_ERROR also records
			// PE_SERVERERROR.
			if (nStatus != cPrintServer.PS_CONTINUE)
			{
				lPreviewDone = true;
				nLastPage = nPage - 1;
				if (nStatus == cPrintServer.PS_ERROR)
				{
					nError = PE_SERVERERROR;
				}
				nBusy--;
				return false;
			}
			nCurrentPage = nPage;
			// Referring to the printer's information context gives the metafile the printer's page
			// size and resolution.
			void* hMetaDC = VeltaTro.Functions.CreateEnhMetaFile(hPrinterDC, IntPtr.Zero, null, IntPtr.Zero);
			_hDC = hMetaDC;
			_SetMapping();
			nStatus = oPrintServer.PrintPageBody();
			_ReleaseObjects();
			void* hMF = VeltaTro.Functions.CloseEnhMetaFile(hMetaDC);
			_hDC = hPrinterDC;
			PrintMetaPage* sPage = (PrintMetaPage*)Marshal.AllocHGlobal(sizeof(PrintMetaPage));
			*sPage = default(PrintMetaPage);
			sPage->nPageNo = nPage;
			// Width, length and margins are in printer device pixels, taken from the same
			// information context.
			sPage->nWidth = VeltaTro.Functions.GetDeviceCaps(hPrinterDC, PHYSICALWIDTH);
			sPage->nLength = VeltaTro.Functions.GetDeviceCaps(hPrinterDC, PHYSICALHEIGHT);
			sPage->hMetaFile = hMF;
			sPage->nDevPixelsPerInchX = nPrinterDPIX;
			sPage->nDevPixelsPerInchY = nPrinterDPIY;
			sPage->nLogPixelsPerInchX = nPrinterDPIX;
			sPage->nLogPixelsPerInchY = nPrinterDPIY;
			sPage->aMargins[0] = VeltaTro.Functions.GetDeviceCaps(hPrinterDC, PHYSICALOFFSETX);
			sPage->aMargins[1] = VeltaTro.Functions.GetDeviceCaps(hPrinterDC, PHYSICALOFFSETY);
			// The right and bottom margins are what remains outside the printable area. Example:
			// width 5100, left offset 100 and HORZRES 4800 give a right margin of 200.
			sPage->aMargins[2] = sPage->nWidth - sPage->aMargins[0] - VeltaTro.Functions.GetDeviceCaps(hPrinterDC, HORZRES);
			sPage->aMargins[3] = sPage->nLength - sPage->aMargins[1] - VeltaTro.Functions.GetDeviceCaps(hPrinterDC, VERTRES);
			// The page is kept until _FreeMetaPages, which deletes its metafile and frees its
			// memory.
			aMetaPages.Add((IntPtr)sPage);
			// When PrintPageBody ends the document, this page is still kept and counts as the last
			// one.
			if (nStatus != cPrintServer.PS_CONTINUE)
			{
				lPreviewDone = true;
				nLastPage = nPage;
				if (nStatus == cPrintServer.PS_ERROR)
				{
					nError = PE_SERVERERROR;
				}
			}
			nBusy--;
			return true;
		}

		/// <summary>The recorded page of the preview by number (recording up to it); null past the last page.</summary>
		public virtual PrintMetaPage* _GetMetaPage(int nPage)
		{
			// Page numbers start at 1; 0 or a negative number gives null.
			if (nPage < 1)
			{
				return null;
			}
			// Records pages on demand. Example: asking for page 5 with 2 recorded records up to 3
			// more; if the server ends after page 4, the result is null.
			while (aMetaPages.Count < nPage && _RecordPage())
			{
			}
			return nPage <= aMetaPages.Count ? (PrintMetaPage*)aMetaPages[nPage - 1] : null;
		}

		/// <summary>The number of the last page once the preview has reached it, else -1.</summary>
		public virtual int _PreviewLastPage => lPreviewDone ? aMetaPages.Count : -1;

		protected virtual void _FreeMetaPages()
		{
			// Each recorded page owns its metafile and its unmanaged block, and both are freed
			// here.
			foreach (IntPtr p in aMetaPages)
			{
				PrintMetaPage* sPage = (PrintMetaPage*)p;
				VeltaTro.Functions.DeleteEnhMetaFile(sPage->hMetaFile);
				Marshal.FreeHGlobal(p);
			}
			aMetaPages.Clear();
		}

		/// <summary>Ends the preview's run of the print server, then: 2 restarts it, PM_PRINT prints the pages
		/// recorded, PM_EXPORT exports them, else the preview ends. False (PE_BUSY) while a page is recorded.</summary>
		public virtual bool _PreviewEnd(int nAction)
		{
			// A page being recorded must finish before any action. The caller can try again later.
			if (nBusy > 0)
			{
				nError = PE_BUSY;
				return false;
			}
			if (nMode != PM_PREVIEW)
			{
				nError = PE_WRONGMODE;
				return false;
			}
			switch (nAction)
			{
				// Restarts the document: the recorded pages are dropped, and the server is ended
				// and started again, so the preview begins recording from page 1.
				case PM_PREVIEW:
					_FreeMetaPages();
					if (lServerStarted)
					{
						oPrintServer.PrintEnd();
					}
					lPreviewDone = false;
					nLastPage = 0;
					// The server counts as started only when PrintStart does not fail; on failure
					// this returns false.
					lServerStarted = oPrintServer.PrintStart() != cPrintServer.PS_ERROR;
					return lServerStarted;
				case PM_PRINT:
					// The information context that the preview records on is kept here so it can
					// be deleted once Print replaces it with a printer DC.
					void* hIC = hPrinterDC;
					nMode = PM_PRINTFROMPREVIEW;
					// On failure the preview resumes; on success the print window runs the job,
					// and _Terminate brings the mode back to PM_PREVIEW.
					bool lOk = Print();
					if (!lOk)
					{
						nMode = PM_PREVIEW;
					}
					if (hPrinterDC != hIC && hIC != null)
					{
						VeltaTro.Functions.DeleteDC(hIC);
					}
					return lOk;
				// The export runs at once, unlike Print, and the mode returns to PM_PREVIEW when
				// it has finished.
				case PM_EXPORT:
					nMode = PM_PRINTFROMPREVIEW;
					lOk = _ExportStart();
					nMode = PM_PREVIEW;
					return lOk;
			}
			// Any other action ends the preview and its print server run.
			return Terminate();
		}

		// ---- export ----

		/// <summary>Exports the document: the printer's window asks for it; the base class exports at once.</summary>
		public virtual bool PrintExport()
		{
			if (!lIsValid)
			{
				nError = PE_INVALID;
				return false;
			}
			// Only from idle. An export from the preview goes through _PreviewEnd(PM_EXPORT).
			if (nMode != PM_IDLE)
			{
				nError = PE_WRONGMODE;
				return false;
			}
			return _ExportStart();
		}

		public virtual bool ShowExportDlg()
		{
			// Always true in this class, so no export settings are asked for.
			return true;
		}

		public virtual bool _ExportStart()
		{
			// PM_PRINTFROMPREVIEW here means the export comes from the preview, and the pages
			// recorded there are used.
			if (nMode != PM_IDLE && nMode != PM_PRINTFROMPREVIEW)
			{
				nError = PE_WRONGMODE;
				return false;
			}
			if (nBusy > 0)
			{
				nError = PE_BUSY;
				return false;
			}
			// From the preview, no new job starts, so the preview's server and its recorded pages
			// stay as they are.
			if (!_PrintInit(PM_EXPORT, nMode == PM_IDLE))
			{
				return false;
			}
			bool lOk = _ExportDoc();
			// Ends the export job; from the preview, the mode returns to the preview on a new
			// information context.
			_Terminate(true);
			return lOk;
		}

		/// <summary>Fills in the page data handed to the export filter with each page.</summary>
		public virtual void _InitPageExportDataStructure(RPPageExportData* sPED)
		{
			sPED->nVersion = 1;
			sPED->hPrinterDC = hPrinterDC;
			sPED->nPaperSize = PaperSize;
			sPED->nPaperBin = DefaultPaperSource;
			sPED->lLandscape = LandScape;
			// Sizes and margins are in the unit of measure, cut down to whole units.
			sPED->nPaperWidth = (int)(double)PaperWidth;
			sPED->nPaperLength = (int)(double)PaperLength;
			sPED->nLeftMargin = (int)(double)LeftMargin;
			sPED->nTopMargin = (int)(double)TopMargin;
			sPED->nRightMargin = (int)(double)RightMargin;
			sPED->nBottomMargin = (int)(double)BottomMargin;
		}

		/// <summary>Records each page of the document on a metafile (referring to the printer) and hands it to
		/// the export filter (ExportFilter:ExportMF(sPED, hMetaFile, nPageNo), then ExportFilter:EndDoc()).</summary>
		public virtual bool _ExportDoc()
		{
			// The filter and file name are read by name from this object's public fields or
			// properties, so a class derived from this one can supply them. A string file name is
			// written into the filter's public field cFilename when it has one.
			object oFilter = _LateGet(this, "ExportFilter");
			if (oFilter != null && _LateGet(this, "ExportFileName") is string cFile)
			{
				FieldInfo oField = oFilter.GetType().GetField("cFilename");
				if (oField != null)
				{
					oField.SetValue(oFilter, cFile);
				}
			}
			bool lOk = true;
			nBusy++;
			RPPageExportData sPED = default(RPPageExportData);
			// From the preview, all remaining pages are recorded first, and then the wanted ones
			// are exported from the recorded metafiles, which are kept for the preview.
			if (nMode == PM_PRINTFROMPREVIEW)
			{
				while (_RecordPage())
				{
				}
				foreach (IntPtr p in aMetaPages)
				{
					PrintMetaPage* sPage = (PrintMetaPage*)p;
					if (!_PageWanted(sPage->nPageNo))
					{
						continue;
					}
					_InitPageExportDataStructure(&sPED);
					if (!_ExportPage(oFilter, &sPED, sPage->hMetaFile, sPage->nPageNo))
					{
						lOk = false;
						break;
					}
				}
			}
			else
			{
				// A direct export draws each page onto its own metafile, exports it if wanted and
				// deletes it at once.
				for (int nPage = 1; !lQuit; nPage++)
				{
					int nStatus = oPrintServer.PrintSetPage(nPage);
					if (nStatus != cPrintServer.PS_CONTINUE)
					{
						lOk = nStatus != cPrintServer.PS_ERROR;
						nLastPage = nPage - 1;
						break;
					}
					nCurrentPage = nPage;
					void* hMetaDC = VeltaTro.Functions.CreateEnhMetaFile(hPrinterDC, IntPtr.Zero, null, IntPtr.Zero);
					_hDC = hMetaDC;
					_SetMapping();
					nStatus = oPrintServer.PrintPageBody();
					_ReleaseObjects();
					void* hMF = VeltaTro.Functions.CloseEnhMetaFile(hMetaDC);
					_hDC = hPrinterDC;
					bool lPageOk = true;
					// Unwanted pages are still drawn, so the server advances through the document,
					// but they are not handed to the filter.
					if (_PageWanted(nPage))
					{
						_InitPageExportDataStructure(&sPED);
						lPageOk = _ExportPage(oFilter, &sPED, hMF, nPage);
					}
					// The metafile is deleted whether or not it was exported; the filter must be
					// done with it by the time ExportMF returns.
					VeltaTro.Functions.DeleteEnhMetaFile(hMF);
					if (!lPageOk || nStatus == cPrintServer.PS_ERROR)
					{
						lOk = false;
						break;
					}
					if (nStatus == cPrintServer.PS_END)
					{
						nLastPage = nPage;
						break;
					}
				}
			}
			// EndDoc is called even after a failure, when the filter has a public parameterless
			// EndDoc.
			if (oFilter != null)
			{
				MethodInfo oEndDoc = oFilter.GetType().GetMethod("EndDoc", Type.EmptyTypes);
				if (oEndDoc != null)
				{
					oEndDoc.Invoke(oFilter, null);
				}
			}
			nBusy--;
			// A failure that did not set its own error counts as cancelled if Terminate was
			// requested, otherwise as a server error.
			if (!lOk && nError == 0)
			{
				nError = lQuit ? PE_CANCELLED : PE_SERVERERROR;
			}
			return lOk;
		}

		protected virtual bool _ExportPage(object oFilter, RPPageExportData* sPED, void* hMF, int nPage)
		{
			if (oFilter == null)
			{
				return true;
			}
			// Without a filter or its ExportMF method, each page counts as exported.
			MethodInfo oExportMF = oFilter.GetType().GetMethod("ExportMF");
			if (oExportMF == null)
			{
				return true;
			}
			// With throwOnBindFailure false, an ExportMF whose signature does not match gives null
			// and not an exception, and the page then counts as exported.
			ExportMFMethod fExportMF = (ExportMFMethod)Delegate.CreateDelegate(typeof(ExportMFMethod), oFilter, oExportMF, false);
			return fExportMF == null || fExportMF(sPED, hMF, nPage);
		}

		/// <summary>An export filter's ExportMF(sPED, hMetaFile, nPageNo).</summary>
		public delegate bool ExportMFMethod(RPPageExportData* sPED, void* hMetaFile, int nPageNo);

		protected static object _LateGet(object oObject, string cName)
		{
			Type oType = oObject.GetType();
			// A public field is looked for first, then a public property that takes no index;
			// otherwise the result is null.
			FieldInfo oField = oType.GetField(cName);
			if (oField != null)
			{
				return oField.GetValue(oObject);
			}
			PropertyInfo oProp = oType.GetProperty(cName);
			return oProp != null && oProp.GetIndexParameters().Length == 0 ? oProp.GetValue(oObject, null) : null;
		}

		// ---- ending ----

		/// <summary>Ends the job or preview running (at the next page while one is drawn).</summary>
		public virtual bool Terminate()
		{
			// Nothing is running, so there is nothing to end.
			if (nMode == PM_IDLE)
			{
				return true;
			}
			// lQuit is set first. If a page is being drawn, _Terminate returns false, and the loop
			// stops at its next page check.
			lQuit = true;
			return _Terminate(true);
		}

		/// <summary>Ends the job or preview because its window closes: the window is not closed again.</summary>
		public virtual bool _WindowClosed()
		{
			if (nMode == PM_IDLE)
			{
				return true;
			}
			// The window is already closing, so both references are cleared before _Terminate
			// would end it.
			oPrintWin = null;
			_PreviewWindow = null;
			return Terminate();
		}

		/// <summary>Ends the job: the print server's end, the printer DC, the print window. A job printing from
		/// the preview returns to the preview.</summary>
		public virtual bool _Terminate(bool lCallPrintEnd)
		{
			// While the server is drawing, ending now would delete the DC under it. lQuit asks the
			// loop to stop instead, and this returns false.
			if (nBusy > 0)
			{
				lQuit = true;
				return false;
			}
			// A print or export from the preview ends only its own part, and the preview's server
			// and pages stay.
			bool lFromPreview = nMode == PM_PRINTFROMPREVIEW;
			cWindow oWin = oPrintWin;
			if (!lFromPreview)
			{
				if (lServerStarted && lCallPrintEnd && oPrintServer != null)
				{
					oPrintServer.PrintEnd();
				}
				lServerStarted = false;
				_FreeMetaPages();
				lPreviewDone = false;
			}
			// Runs before the DC is deleted.
			_ReleaseObjects();
			if (hPrinterDC != null)
			{
				VeltaTro.Functions.DeleteDC(hPrinterDC);
			}
			hPrinterDC = null;
			_hDC = null;
			if (lFromPreview)
			{
				nMode = PM_PREVIEW;
				// The preview goes on recording on a new information context after the printer DC
				// of the job is deleted.
				hPrinterDC = CreatePrinterIC();   // the preview goes on recording on its information context
				_hDC = hPrinterDC;
				// Only the print message window is closed. Closing the preview window would end
				// the preview too.
				if (oWin is cPrintMsgDialog)
				{
					oWin.EndWindow();
				}
				oPrintWin = _PreviewWindow;
				return true;
			}
			// A job that is not from the preview returns everything to idle and ends its window
			// last, after all state is reset.
			nMode = PM_IDLE;
			oPrintWin = null;
			_PreviewWindow = null;
			if (oWin != null)
			{
				oWin.EndWindow();
			}
			return true;
		}

		public virtual bool Destroy()
		{
			// Ends any running job first, so its server is ended and its DC deleted before the
			// memory below is freed.
			Terminate();
			_FreeMetaPages();
			if (sDevMode != null)
			{
				Marshal.FreeHGlobal((IntPtr)sDevMode);
				sDevMode = null;
			}
			if (sPreviewPlacement != null)
			{
				Marshal.FreeHGlobal((IntPtr)sPreviewPlacement);
				sPreviewPlacement = null;
			}
			lIsValid = false;
			return true;
		}
	}
}
