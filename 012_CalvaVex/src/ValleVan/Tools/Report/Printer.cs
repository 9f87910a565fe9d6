/*
 * Wraps an rpPrinter behind a facade that exposes its settings as plain strings, ints, uints and
 * bools, converting symbols, floats and arrays at the boundary. Either constructor first runs
 * cmGUIDLLInit and ReportProInit. It then either creates its own rpPrinter or adopts one from the
 * caller, and __selfInit records which case applies so that _Destroy only tears down a printer
 * this object created. Every property and every method other than _Destroy checks __printer for
 * null first: a read yields "", 0 or false, a write is dropped, and a method returns false or "".
 * A self-created instance behaves the same way after _Destroy. The list methods flatten
 * two-dimensional arrays into fixed-width strings that callers split by position.
 */
using Vulcan;
using System.Runtime.InteropServices;
using CalvaVex.ReportPro3;
using CalvaVex.Classmate;

namespace ValleVan.Tools.Report
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class Printer
    {
        /// <summary>
        /// The wrapped printer; null after _Destroy on a self-created instance, or when null was
        /// passed to the adopting constructor.
        /// </summary>
        private rpPrinter __printer;

        /// <summary>
        /// True only when the parameterless constructor created __printer, making this object its
        /// owner; _Destroy reads it to decide whether to release the printer.
        /// </summary>
        private bool __selfInit;

        /// <summary>
        /// Creates and owns a fresh rpPrinter, so an instance built this way is the one whose
        /// _Destroy actually destroys the printer.
        /// </summary>
        public Printer()
        {
            // Both initialisation calls run before the rpPrinter is constructed, in the same order
            // the adopting constructor uses.
            CalvaVex_Classmate_Gui.Functions.cmGUIDLLInit(VulcanRTFuncs.Functions.String2Symbol(""));
            WelnoRix.Functions.ReportProInit();
            // The empty __Usual array passes no arguments to the rpPrinter constructor.
            this.__printer = new rpPrinter(new __Usual[0]);
            this.__selfInit = true;
        }

        /// <summary>
        /// Konstruktor, der einen vorhandenen Drucker übernimmt.
        /// </summary>
        public Printer(rpPrinter printer)
        {
            // The same two initialisation calls run here even though no printer is created, so
            // both construction paths leave the runtime initialised alike.
            CalvaVex_Classmate_Gui.Functions.cmGUIDLLInit(VulcanRTFuncs.Functions.String2Symbol(""));
            WelnoRix.Functions.ReportProInit();
            // The caller keeps ownership: with __selfInit false, _Destroy neither destroys this
            // printer nor drops the reference to it.
            this.__printer = printer;
            this.__selfInit = false;
        }

        /// <summary>
        /// The printer stores this class name as a symbol. The getter turns it back into a string
        /// with Symbol2String, and the setter interns the given string with String2Symbol.
        /// ExportWindowClass and PreviewWindowClass follow the same pattern.
        /// </summary>
        public virtual string ExportFilterClass
        {
            get
            {
                if (this.__printer == null)
                {
                    return "";
                }
                return VulcanRTFuncs.Functions.Symbol2String(this.__printer.ExportFilterClass);
            }
            set
            {
                if (this.__printer == null)
                {
                    return;
                }
                this.__printer.ExportFilterClass = VulcanRTFuncs.Functions.String2Symbol(value);
            }
        }

        /// <summary>
        /// Wenn die Objektinstanz nicht übergeben wurde, muss sie aufgeräumt werden.
        /// </summary>
        public virtual void _Destroy()
        {
            // For an adopted printer nothing happens, so the wrapper stays usable and the caller
            // remains responsible for destroying the printer.
            if (this.__selfInit)
            {
                this.__printer.Destroy();
                // Clearing the reference makes every later property or method call take its null
                // branch and return its default instead of reaching the destroyed printer.
                this.__printer = null;
            }
        }

        /// <summary>
        /// Sie entspricht der Eigenschaft DMDUPLEX der DEVMODE-Struktur. Für Programmeinstellungen sind lediglich die vordefinierten Konstanten DMDUP_HORIZONTAL, DMDUP_SIMPLEX oder DMDUP_VERTICAL von Belang.
        /// </summary>
        public virtual int Duplex
        {
            get
            {
                // With no printer this reports 0, a value the printer itself could also report, so
                // 0 alone does not show whether a printer is present.
                if (this.__printer == null)
                {
                    return 0;
                }
                return this.__printer.Duplex;
            }
            set
            {
                if (this.__printer == null)
                {
                    return;
                }
                this.__printer.Duplex = value;
            }
        }

        /// <summary>
        /// Letzte Seitennummer, mit der der Aufruf des Druck-Setup-Dialogs erfolgt.
        /// </summary>
        public virtual int LastPageNumber
        {
            // Read-only in this wrapper; there is no setter forwarding to the printer.
            get
            {
                if (this.__printer == null)
                {
                    return 0;
                }
                return this.__printer.LastPageNumber;
            }
        }

        /// <summary>
        /// Titel im Titelbalken der Previewwindows
        /// </summary>
        public virtual string ReportTitle
        {
            get
            {
                if (this.__printer == null)
                {
                    return "";
                }
                return this.__printer.ReportTitle;
            }
            set
            {
                if (this.__printer == null)
                {
                    return;
                }
                this.__printer.ReportTitle = value;
            }
        }

        /// <summary>
        /// Passed through unchanged in both directions; unlike the class-name properties, no symbol
        /// conversion is involved.
        /// </summary>
        public virtual string ExportMessage
        {
            get
            {
                if (this.__printer == null)
                {
                    return "";
                }
                return this.__printer.ExportMessage;
            }
            set
            {
                if (this.__printer == null)
                {
                    return;
                }
                this.__printer.ExportMessage = value;
            }
        }

        /// <summary>
        /// Länge des Papiers in Zehntelmilimeter. Die Länge des Papiers entspricht der horizontalen Ausdehnung, falls der Format-Code auf BGPLANDSCAPE gesetzt ist.
        /// </summary>
        public virtual int DMPaperLength
        {
            get
            {
                if (this.__printer == null)
                {
                    return 0;
                }
                return this.__printer.DMPaperLength;
            }
            // The value reaches the printer unchecked; this wrapper does no range validation.
            set
            {
                if (this.__printer == null)
                {
                    return;
                }
                this.__printer.DMPaperLength = value;
            }
        }

        /// <summary>
        /// Setzt einen Drucker
        /// </summary>
        public virtual bool SetPrinterByPort(string cPort, string cPrinter)
        {
            if (this.__printer == null)
            {
                return false;
            }
            // The port comes first here, whereas SetPrinterByName takes the printer name first;
            // each matches the argument order of the call it forwards to.
            return this.__printer.SetPrinterByPort(cPort, cPrinter);
        }

        /// <summary>
        /// Verbirgt die Druck-nach-Datei-Checkbox.
        /// </summary>
        public virtual bool HidePrint2File
        {
            get
            {
                if (this.__printer == null)
                {
                    return false;
                }
                return this.__printer.HidePrint2File;
            }
            set
            {
                if (this.__printer == null)
                {
                    return;
                }
                this.__printer.HidePrint2File = value;
            }
        }

        /// <summary>
        /// Be  die Angabe no Selection, wird die Checkbox der Auswahl nicht angezeigt. Der Endanwender kann dan nicht entcheiden, ob er alle seiten, oder nur einen Bereich bedrucken will.
        /// </summary>
        public virtual bool NoSelection
        {
            // Write-only in this wrapper: the value cannot be read back through Printer.
            set
            {
                if (this.__printer == null)
                {
                    return;
                }
                this.__printer.NoSelection = value;
            }
        }

        /// <summary>
        /// Name des Exportfensters.
        /// </summary>
        public virtual string ExportWindowClass
        {
            get
            {
                if (this.__printer == null)
                {
                    return "";
                }
                return VulcanRTFuncs.Functions.Symbol2String(this.__printer.ExportWindowClass);
            }
            set
            {
                if (this.__printer == null)
                {
                    return;
                }
                this.__printer.ExportWindowClass = VulcanRTFuncs.Functions.String2Symbol(value);
            }
        }

        /// <summary>
        /// Spezialfunktion. Mit dieser Funktion kann die Standard-Einheit konfiguriert werden.
        /// </summary>
        public virtual bool SetUnitOfMeasure(int n)
        {
            if (this.__printer == null)
            {
                return false;
            }
            ((cHDC)this.__printer).UnitOfMeasure = n;
            // Success is reported whenever a printer exists, because the assignment returns
            // nothing that could be inspected.
            return true;
        }

        /// <summary>
        /// Liefert die set-Felder der letzten Devicemode-Struktur retour.
        /// </summary>
        public virtual uint DeviceModeFields
        {
            // Read-only and typed uint, like PrintDlgFlags; 0 when there is no printer.
            get
            {
                if (this.__printer == null)
                {
                    return 0;
                }
                return this.__printer.DeviceModeFields;
            }
        }

        /// <summary>
        /// Caption des Exportfensters
        /// </summary>
        public virtual string ExportCaption
        {
            get
            {
                if (this.__printer == null)
                {
                    return "";
                }
                return this.__printer.ExportCaption;
            }
            set
            {
                if (this.__printer == null)
                {
                    return;
                }
                this.__printer.ExportCaption = value;
            }
        }

        public virtual string B64DevNames
        {
            get
            {
                if (this.__printer == null)
                {
                    return "";
                }
                return this.__printer.B64DevNames;
            }
        }

        /// <summary>
        /// Fehlernummer, die bei der letzten Druckoperation aufgetreten ist. GetErrorText(rpPrinter:Error) retourniert einen Fehlertext, der dem Endanwender angezeigt werden kann.
        /// </summary>
        public virtual int Error
        {
            get
            {
                if (this.__printer == null)
                {
                    return 0;
                }
                // Declared int here while GetErrorText takes a uint, so a caller passing this
                // value there needs a cast.
                return this.__printer.Error;
            }
        }

        /// <summary>
        /// Flattens the printer's two-column bin array into one string of fixed-width records.
        /// Column 0 is padded right to 24 characters and column 1 is padded left with zeros to 3
        /// characters, giving 27-character records when no field is longer than its width. For
        /// example, a row of "Tray 1" and 15 becomes "Tray 1", then 18 fill characters, then "015".
        /// An empty array yields an empty string.
        /// </summary>
        public virtual string GetPaperBins()
        {
            __Array bins;
            string result = "";
            if (this.__printer == null)
            {
                return "";
            }
            bins = this.__printer.GetPaperBins();
            result = "";
            // ALen gives the row count. i runs 1-based, and i - 1 turns it into the zero-based row
            // index that __GetElement expects, while the second index selects the column.
            for (uint i = 1; i <= VulcanRTFuncs.Functions.ALen(bins); i++)
            {
                // __Usual.ToObject unwraps each cell so PadR and PadL receive the underlying value
                // rather than the __Usual wrapper.
                result = string.Concat(result, VulcanRTFuncs.Functions.PadR(__Usual.ToObject(bins.__GetElement(new int[] { (int)i - 1, 0 })), 24, "  "), VulcanRTFuncs.Functions.PadL(__Usual.ToObject(bins.__GetElement(new int[] { (int)i - 1, 1 })), 3, "0"));
            }
            return result;
        }

        /// <summary>
        /// Retourniert einen Base64-Codierter String eines DEVMODE-Struktur.
        /// </summary>
        public virtual string B64DevMode
        {
            // Read-only; the printer's string is returned as is, with no decoding or re-encoding
            // in this wrapper.
            get
            {
                if (this.__printer == null)
                {
                    return "";
                }
                return this.__printer.B64DevMode;
            }
        }

        /// <summary>
        /// Bei Export-und Preview-Ausgabe : default-filename
        /// </summary>
        public virtual string ExportFileName
        {
            get
            {
                if (this.__printer == null)
                {
                    return "";
                }
                return this.__printer.ExportFileName;
            }
            set
            {
                if (this.__printer == null)
                {
                    return;
                }
                this.__printer.ExportFileName = value;
            }
        }

        /// <summary>
        /// Same flattening as GetPaperBins but over four columns. Column 0 goes through PadR with a
        /// width of 64, and columns 1 to 3 are each zero-padded left to 8 characters. So a row
        /// holding 9, 2100 and 2970 in those columns adds "00000009", "00002100" and "00002970"
        /// after its name field.
        /// </summary>
        public virtual string GetPaperSizes()
        {
            __Array sizes;
            string result = "";
            if (this.__printer == null)
            {
                return "";
            }
            sizes = this.__printer.GetPaperSizes();
            result = "";
            // An empty array skips the loop and returns an empty string, just as when there is no
            // printer.
            for (uint i = 1; i <= VulcanRTFuncs.Functions.ALen(sizes); i++)
            {
                result = string.Concat(result, VulcanRTFuncs.Functions.PadR(__Usual.ToObject(sizes.__GetElement(new int[] { (int)i - 1, 0 })), 64, ""), VulcanRTFuncs.Functions.PadL(__Usual.ToObject(sizes.__GetElement(new int[] { (int)i - 1, 1 })), 8, "0"), VulcanRTFuncs.Functions.PadL(__Usual.ToObject(sizes.__GetElement(new int[] { (int)i - 1, 2 })), 8, "0"), VulcanRTFuncs.Functions.PadL(__Usual.ToObject(sizes.__GetElement(new int[] { (int)i - 1, 3 })), 8, "0"));
            }
            return result;
        }

        public virtual bool Color
        {
            get
            {
                if (this.__printer == null)
                {
                    return false;
                }
                return this.__printer.Color;
            }
            set
            {
                if (this.__printer == null)
                {
                    return;
                }
                this.__printer.Color = value;
            }
        }

        public virtual string PreviewWindowClass
        {
            get
            {
                if (this.__printer == null)
                {
                    return "";
                }
                return VulcanRTFuncs.Functions.Symbol2String(this.__printer.PreviewWindowClass);
            }
            set
            {
                if (this.__printer == null)
                {
                    return;
                }
                this.__printer.PreviewWindowClass = VulcanRTFuncs.Functions.String2Symbol(value);
            }
        }

        /// <summary>
        /// Falls nach dem Druck-Setup-Dialog weiter die Dateinamenanfrage kommt.
        /// </summary>
        public virtual bool PromptForFile
        {
            get
            {
                if (this.__printer == null)
                {
                    return false;
                }
                return this.__printer.PromptForFile;
            }
            set
            {
                if (this.__printer == null)
                {
                    return;
                }
                this.__printer.PromptForFile = value;
            }
        }

        /// <summary>
        /// Aktueller linker Margin
        /// </summary>
        public virtual string LeftMargin
        {
            // Margins cross this boundary as text. The getter formats the printer's value with
            // ToString, and the setter parses the string with Val and casts the result to
            // __VOFloat. BottomMargin, RightMargin and TopMargin work the same way.
            get
            {
                if (this.__printer == null)
                {
                    return "";
                }
                return this.__printer.LeftMargin.ToString();
            }
            set
            {
                if (this.__printer == null)
                {
                    return;
                }
                // The round trip goes through ToString on the way out and Val on the way in, so a
                // caller must supply text in a form Val can read.
                this.__printer.LeftMargin = (__VOFloat)VulcanRTFuncs.Functions.Val(value);
            }
        }

        /// <summary>
        /// Falls nach dem Datastart der Druck-Setup-Dialog kommen soll
        /// </summary>
        public virtual bool PromptForPrintDlg
        {
            get
            {
                if (this.__printer == null)
                {
                    return false;
                }
                return this.__printer.PromptForPrintDlg;
            }
            set
            {
                if (this.__printer == null)
                {
                    return;
                }
                this.__printer.PromptForPrintDlg = value;
            }
        }

        /// <summary>
        /// Like NoSelection, write-only in this wrapper.
        /// </summary>
        public virtual bool Allpages
        {
            set
            {
                if (this.__printer == null)
                {
                    return;
                }
                this.__printer.Allpages = value;
            }
        }

        /// <summary>
        /// Ich bin installiert
        /// </summary>
        public virtual bool AmInstalled
        {
            get
            {
                if (this.__printer == null)
                {
                    return false;
                }
                return this.__printer.AmInstalled;
            }
        }

        /// <summary>
        /// Packs the cDimension returned for cFormName into a "width;height" string; for example,
        /// Width 2100 and Height 2970 give "2100;2970". GetPaperSize produces the same format.
        /// </summary>
        public virtual string GetFormSize(string cFormName)
        {
            if (this.__printer == null)
            {
                return "";
            }
            cDimension dimension = this.__printer.GetFormSize(cFormName);
            return dimension.Width.ToString() + ";" + dimension.Height.ToString();
        }

        /// <summary>
        /// Aktueller untere Margin
        /// </summary>
        public virtual string BottomMargin
        {
            get
            {
                if (this.__printer == null)
                {
                    return "";
                }
                return this.__printer.BottomMargin.ToString();
            }
            set
            {
                if (this.__printer == null)
                {
                    return;
                }
                this.__printer.BottomMargin = (__VOFloat)VulcanRTFuncs.Functions.Val(value);
            }
        }

        /// <summary>
        /// Aktuelle Seitennummer.
        /// </summary>
        public virtual int CurrentPageNumber
        {
            get
            {
                if (this.__printer == null)
                {
                    return 0;
                }
                // Read-only here; 0 when there is no printer.
                return this.__printer.CurrentPageNumber;
            }
        }

        /// <summary>
        /// Entspricht der printer-Eigenschaft CollateCopies
        /// </summary>
        public virtual bool CollateCopies
        {
            get
            {
                if (this.__printer == null)
                {
                    return false;
                }
                return this.__printer.CollateCopies;
            }
            set
            {
                if (this.__printer == null)
                {
                    return;
                }
                this.__printer.CollateCopies = value;
            }
        }

        public virtual int FromPage
        {
            get
            {
                if (this.__printer == null)
                {
                    return 0;
                }
                return this.__printer.FromPage;
            }
            set
            {
                if (this.__printer == null)
                {
                    return;
                }
                this.__printer.FromPage = value;
            }
        }

        public virtual int Copies
        {
            get
            {
                if (this.__printer == null)
                {
                    return 0;
                }
                return this.__printer.Copies;
            }
            set
            {
                if (this.__printer == null)
                {
                    return;
                }
                this.__printer.Copies = value;
            }
        }

        public virtual int DefaultPaperSource
        {
            get
            {
                if (this.__printer == null)
                {
                    return 0;
                }
                return this.__printer.DefaultPaperSource;
            }
            set
            {
                if (this.__printer == null)
                {
                    return;
                }
                this.__printer.DefaultPaperSource = value;
            }
        }

        /// <summary>
        /// False both when there is no printer and when the printer reports itself invalid.
        /// </summary>
        public virtual bool IsValid
        {
            get
            {
                if (this.__printer == null)
                {
                    return false;
                }
                return this.__printer.IsValid;
            }
        }

        /// <summary>
        /// Die (Druck in Datei)-Checkbox arbeitet nicht.
        /// </summary>
        public virtual bool DisablePrint2File
        {
            // Read-only, unlike HidePrint2File, which can also be set.
            get
            {
                if (this.__printer == null)
                {
                    return false;
                }
                return this.__printer.DisablePrint2File;
            }
        }

        /// <summary>
        /// Wert der Selection
        /// </summary>
        public virtual bool Selection
        {
            // Selection can be read and written, while NoSelection is write-only.
            get
            {
                if (this.__printer == null)
                {
                    return false;
                }
                return this.__printer.Selection;
            }
            set
            {
                if (this.__printer == null)
                {
                    return;
                }
                this.__printer.Selection = value;
            }
        }

        /// <summary>
        /// Papierformat
        /// </summary>
        public virtual string FormName
        {
            // A plain string in both directions; GetFormSize also takes a form name as a string to
            // look up its dimensions.
            get
            {
                if (this.__printer == null)
                {
                    return "";
                }
                return this.__printer.FormName;
            }
            set
            {
                if (this.__printer == null)
                {
                    return;
                }
                this.__printer.FormName = value;
            }
        }

        /// <summary>
        /// Alle installierten Drucker
        /// </summary>
        public virtual string GetPrinters()
        {
            // Returns a self-describing table of the printer array's three columns. It starts with
            // a 24-character header of three zero-padded 8-digit column widths, followed by one
            // record per row with each column padded right with spaces to that width.
            __Array printers;
            string result = "";
            if (this.__printer == null)
            {
                return "";
            }
            printers = this.__printer.GetPrinters();
            uint i;
            // Widths start at 0, and the first pass raises each one to the longest string seen in
            // its column, so the header reflects the widest entry.
            uint width1 = 0;
            uint width2 = 0;
            uint width3 = 0;
            for (i = 1; i <= VulcanRTFuncs.Functions.ALen(printers); i++)
            {
                // Each cell is cast to string to read its Length, so all three columns must hold
                // strings.
                if (width1 < (uint)((string)printers.__GetElement(new int[] { (int)i - 1, 0 })).Length)
                {
                    width1 = (uint)((string)printers.__GetElement(new int[] { (int)i - 1, 0 })).Length;
                }
                if (width2 < (uint)((string)printers.__GetElement(new int[] { (int)i - 1, 1 })).Length)
                {
                    width2 = (uint)((string)printers.__GetElement(new int[] { (int)i - 1, 1 })).Length;
                }
                if (width3 < (uint)((string)printers.__GetElement(new int[] { (int)i - 1, 2 })).Length)
                {
                    width3 = (uint)((string)printers.__GetElement(new int[] { (int)i - 1, 2 })).Length;
                }
            }
            // Example: with longest entries of 10, 4 and 6 characters, the header is
            // "000000100000000400000006" and every following record is 20 characters long. With an
            // empty array, the header is 24 zeros and nothing follows.
            result = string.Concat(VulcanRTFuncs.Functions.PadL(width1, 8, "0"), VulcanRTFuncs.Functions.PadL(width2, 8, "0"), VulcanRTFuncs.Functions.PadL(width3, 8, "0"));
            for (i = 1; i <= VulcanRTFuncs.Functions.ALen(printers); i++)
            {
                // Because every width is its column maximum, PadR only adds spaces here, and
                // records stay aligned for a reader that slices by the header widths.
                result = string.Concat(result, VulcanRTFuncs.Functions.PadR(__Usual.ToObject(printers.__GetElement(new int[] { (int)i - 1, 0 })), width1, " "));
                result = string.Concat(result, VulcanRTFuncs.Functions.PadR(__Usual.ToObject(printers.__GetElement(new int[] { (int)i - 1, 1 })), width2, " "));
                result = string.Concat(result, VulcanRTFuncs.Functions.PadR(__Usual.ToObject(printers.__GetElement(new int[] { (int)i - 1, 2 })), width3, " "));
            }
            return result;
        }

        /// <summary>
        /// Papierbreite in Zehntelmilimeter
        /// </summary>
        public virtual int DMPaperWidth
        {
            // Passed through as an int without conversion, like DMPaperLength.
            get
            {
                if (this.__printer == null)
                {
                    return 0;
                }
                return this.__printer.DMPaperWidth;
            }
            set
            {
                if (this.__printer == null)
                {
                    return;
                }
                this.__printer.DMPaperWidth = value;
            }
        }

        /// <summary>
        /// Letzte Seite.
        /// </summary>
        public virtual int MaxPage
        {
            get
            {
                if (this.__printer == null)
                {
                    return 0;
                }
                return this.__printer.MaxPage;
            }
            set
            {
                if (this.__printer == null)
                {
                    return;
                }
                this.__printer.MaxPage = value;
            }
        }

        /// <summary>
        /// nIndex goes straight to the printer; with no printer 0 comes back, the same value a real
        /// capability query could return.
        /// </summary>
        public virtual int GetDeviceCaps(int nIndex)
        {
            if (this.__printer == null)
            {
                return 0;
            }
            return this.__printer.GetDeviceCaps(nIndex);
        }

        public virtual string GetErrorText(uint nError)
        {
            if (this.__printer == null)
            {
                return "";
            }
            return this.__printer.GetErrorText(nError);
        }

        /// <summary>
        /// Unlike GetFormSize, the result is used late-bound: IVarGet reads its Width and Height
        /// instance variables by name, and the two values are joined as "width;height".
        /// </summary>
        public virtual string GetPaperSize(int nPaperSize)
        {
            string result;
            if (this.__printer == null)
            {
                result = "";
            }
            else
            {
                object paperSize = this.__printer.GetPaperSize(nPaperSize);
                result = __Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(paperSize, "Width")).ToString() + ";" + __Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(paperSize, "Height")).ToString();
            }
            return result;
        }

        public virtual bool LandScape
        {
            get
            {
                if (this.__printer == null)
                {
                    return false;
                }
                return this.__printer.LandScape;
            }
            set
            {
                if (this.__printer == null)
                {
                    return;
                }
                this.__printer.LandScape = value;
            }
        }

        /// <summary>
        /// Maximale Papierlänge
        /// </summary>
        public virtual string MaxPaperLength
        {
            // These paper and print-area dimensions are read-only and returned as ToString of the
            // printer's value, with "" rather than a number when there is no printer.
            get
            {
                if (this.__printer == null)
                {
                    return "";
                }
                return this.__printer.MaxPaperLength.ToString();
            }
        }

        /// <summary>
        /// Maximale Papierbreite
        /// </summary>
        public virtual string MaxPaperWidth
        {
            get
            {
                if (this.__printer == null)
                {
                    return "";
                }
                return this.__printer.MaxPaperWidth.ToString();
            }
        }

        /// <summary>
        /// Erste Seite.
        /// </summary>
        public virtual int MinPage
        {
            get
            {
                if (this.__printer == null)
                {
                    return 0;
                }
                return this.__printer.MinPage;
            }
            set
            {
                if (this.__printer == null)
                {
                    return;
                }
                this.__printer.MinPage = value;
            }
        }

        public virtual string MinPaperLength
        {
            get
            {
                if (this.__printer == null)
                {
                    return "";
                }
                return this.__printer.MinPaperLength.ToString();
            }
        }

        public virtual string MinPaperWidth
        {
            get
            {
                if (this.__printer == null)
                {
                    return "";
                }
                return this.__printer.MinPaperWidth.ToString();
            }
        }

        /// <summary>
        /// Forwarded independently of HidePrint2File and DisablePrint2File; this wrapper does not
        /// relate them.
        /// </summary>
        public virtual bool Print2File
        {
            get
            {
                if (this.__printer == null)
                {
                    return false;
                }
                return this.__printer.Print2File;
            }
            set
            {
                if (this.__printer == null)
                {
                    return;
                }
                this.__printer.Print2File = value;
            }
        }

        /// <summary>
        /// NoPageNums and PageNums are forwarded independently; this wrapper does not keep them
        /// opposite to each other.
        /// </summary>
        public virtual bool NoPageNums
        {
            get
            {
                if (this.__printer == null)
                {
                    return false;
                }
                return this.__printer.NoPageNums;
            }
            set
            {
                if (this.__printer == null)
                {
                    return;
                }
                this.__printer.NoPageNums = value;
            }
        }

        public virtual bool PageNums
        {
            get
            {
                if (this.__printer == null)
                {
                    return false;
                }
                return this.__printer.PageNums;
            }
            set
            {
                if (this.__printer == null)
                {
                    return;
                }
                this.__printer.PageNums = value;
            }
        }

        /// <summary>
        /// Länge lesbaren Papier ohne Ränder
        /// </summary>
        public virtual string PaperLength
        {
            get
            {
                if (this.__printer == null)
                {
                    return "";
                }
                return this.__printer.PaperLength.ToString();
            }
        }

        public virtual int PaperSize
        {
            get
            {
                if (this.__printer == null)
                {
                    return 0;
                }
                return this.__printer.PaperSize;
            }
            set
            {
                if (this.__printer == null)
                {
                    return;
                }
                this.__printer.PaperSize = value;
            }
        }

        /// <summary>
        /// Breite des benutzbaren Papiers ohne Ränder
        /// </summary>
        public virtual string PaperWidth
        {
            get
            {
                if (this.__printer == null)
                {
                    return "";
                }
                return this.__printer.PaperWidth.ToString();
            }
        }

        /// <summary>
        /// Einstellung eines treibers für alle weiteren Druckoperationen
        /// </summary>
        public virtual bool SetPrinterByName(string cPrinter, string cPort)
        {
            if (this.__printer == null)
            {
                return false;
            }
            return this.__printer.SetPrinterByName(cPrinter, cPort);
        }

        /// <summary>
        /// Länge des druckbaren Teils eines Papiers
        /// </summary>
        public virtual string PrintAreaLength
        {
            get
            {
                if (this.__printer == null)
                {
                    return "";
                }
                return this.__printer.PrintAreaLength.ToString();
            }
        }

        /// <summary>
        /// Breite des druckbaren Teils eines Papiers
        /// </summary>
        public virtual string PrintAreaWidth
        {
            get
            {
                if (this.__printer == null)
                {
                    return "";
                }
                return this.__printer.PrintAreaWidth.ToString();
            }
        }

        /// <summary>
        /// Flags für die anzuzeigende Kontrollkästchen der druckoptionen .
        /// Verwendung ihrer Summe aus den vordefinierten Konstanten.
        /// </summary>
        public virtual uint PrintDlgFlags
        {
            // Forwarded as given; this wrapper checks no individual flag.
            get
            {
                if (this.__printer == null)
                {
                    return 0;
                }
                return this.__printer.PrintDlgFlags;
            }
            set
            {
                if (this.__printer == null)
                {
                    return;
                }
                this.__printer.PrintDlgFlags = value;
            }
        }

        public virtual bool Printed
        {
            get
            {
                if (this.__printer == null)
                {
                    return false;
                }
                return this.__printer.Printed;
            }
        }

        /// <summary>
        /// Name des Treibers
        /// </summary>
        public virtual string PrinterDriver
        {
            get
            {
                if (this.__printer == null)
                {
                    return "";
                }
                return this.__printer.PrinterDriver;
            }
        }

        /// <summary>
        /// PrinterName, PrinterDriver and PrinterPort are read-only here; Printer offers no setter
        /// for them.
        /// </summary>
        public virtual string PrinterName
        {
            get
            {
                if (this.__printer == null)
                {
                    return "";
                }
                return this.__printer.PrinterName;
            }
        }

        /// <summary>
        /// Port des Druckers
        /// </summary>
        public virtual string PrinterPort
        {
            get
            {
                if (this.__printer == null)
                {
                    return "";
                }
                return this.__printer.PrinterPort;
            }
        }

        /// <summary>
        /// nFeature is forwarded unchanged; false also results when there is no printer.
        /// </summary>
        public virtual bool PrinterSupportsFeature(uint nFeature)
        {
            if (this.__printer == null)
            {
                return false;
            }
            return this.__printer.PrinterSupportsFeature(nFeature);
        }

        /// <summary>
        /// Rechter margin
        /// </summary>
        public virtual string RightMargin
        {
            get
            {
                if (this.__printer == null)
                {
                    return "";
                }
                return this.__printer.RightMargin.ToString();
            }
            set
            {
                if (this.__printer == null)
                {
                    return;
                }
                this.__printer.RightMargin = (__VOFloat)VulcanRTFuncs.Functions.Val(value);
            }
        }

        public virtual bool SetPrinter2Default()
        {
            if (this.__printer == null)
            {
                return false;
            }
            return this.__printer.SetPrinter2Default();
        }

        /// <summary>
        /// Both strings are passed through unchanged; any decoding happens in the wrapped printer.
        /// </summary>
        public virtual bool SetPrinterConfig(string sB64DevMode, string sB64DevNames)
        {
            if (this.__printer == null)
            {
                return false;
            }
            return this.__printer.SetPrinterConfig(sB64DevMode, sB64DevNames);
        }

        /// <summary>
        /// Scale factors arrive as strings and are converted with Val and cast to __VOFloat, the
        /// same path the margin setters use.
        /// </summary>
        public virtual bool SetScaling(string nXScaleFactor, string nYScaleFactor)
        {
            if (this.__printer == null)
            {
                return false;
            }
            return this.__printer.SetScaling((__VOFloat)VulcanRTFuncs.Functions.Val(nXScaleFactor), (__VOFloat)VulcanRTFuncs.Functions.Val(nYScaleFactor));
        }

        /// <summary>
        /// Each of the three dialog methods returns false when there is no printer, and otherwise
        /// whatever the printer's own dialog call returns.
        /// </summary>
        public virtual bool ShowPageSetupDlg()
        {
            if (this.__printer == null)
            {
                return false;
            }
            return this.__printer.ShowPageSetupDlg();
        }

        public virtual bool ShowPrintDlg()
        {
            if (this.__printer == null)
            {
                return false;
            }
            return this.__printer.ShowPrintDlg();
        }

        public virtual bool ShowSetupDlg()
        {
            if (this.__printer == null)
            {
                return false;
            }
            return this.__printer.ShowSetupDlg();
        }

        /// <summary>
        /// FromPage, ToPage, MinPage and MaxPage are forwarded separately; this wrapper enforces no
        /// ordering between them.
        /// </summary>
        public virtual int ToPage
        {
            get
            {
                if (this.__printer == null)
                {
                    return 0;
                }
                return this.__printer.ToPage;
            }
            set
            {
                if (this.__printer == null)
                {
                    return;
                }
                this.__printer.ToPage = value;
            }
        }

        /// <summary>
        /// Aktueller oberer Margin
        /// </summary>
        public virtual string TopMargin
        {
            get
            {
                if (this.__printer == null)
                {
                    return "";
                }
                return this.__printer.TopMargin.ToString();
            }
            set
            {
                if (this.__printer == null)
                {
                    return;
                }
                this.__printer.TopMargin = (__VOFloat)VulcanRTFuncs.Functions.Val(value);
            }
        }
    }
}
