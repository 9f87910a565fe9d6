/*
 * Handles the barcode mode of a command-line helper. Check looks at the first argument, and
 * LoadData collects the options into a BarcodeHelperData. CreateBarcode then encodes the text with
 * the Barcode library and saves the image to a file. Failures inside parsing or encoding are
 * logged through Debug.Write and never reach the caller.
 */
using System;
using System.Text;

namespace ValleVan.ToolsHelper
{
    public class BarcodeHelper
    {

        #region Public

        /// <summary>
        /// Returns true whenever cmdArgs[0] starts with -BARCODE in any letter case, even if no
        /// source text was given or creation failed. It expects at least one argument, because the
        /// first one selects the mode.
        /// </summary>
        public static bool Check(string[] cmdArgs)
        {
            bool isBarcodeHelper = false;

            if (cmdArgs[0].ToUpper().StartsWith("-BARCODE"))
            {
                BarcodeHelperData data = LoadData(cmdArgs);

                // With no -SOURCETEXT: or -B64SOURCETEXT: option, SourceText stays at the
                // constructor's empty string and nothing is encoded.
                if (data.SourceText.Length > 0)
                    CreateBarcode(data);

                isBarcodeHelper = true;
            }

            ValleVan.Tools.Debug.Write("ALVIMEX-ToolsHelper [Barcode] Done: " + isBarcodeHelper.ToString());

            return isBarcodeHelper;
        }

        #endregion

        #region Protected

        /// <summary>
        /// Encodes data.SourceText as data.Type at data.Width by data.Height with a label, then
        /// writes it to data.DestFilename in data.SaveType format. Any exception, including an
        /// empty source, is logged and swallowed.
        /// </summary>
        static void CreateBarcode(BarcodeHelperData data)
        {
            try
            {
                string source = data.SourceText;
                if (source.Length == 0)
                {
                    ValleVan.Tools.Debug.Write("Source content == null");
                    throw new ArgumentNullException("QRHelperData.SourceFilename and QRHelperData.SourceText");
                }

                ValleVan.Tools.BarcodeLib.Barcode barcodeHelper = new ValleVan.Tools.BarcodeLib.Barcode();
                ValleVan.Tools.Debug.Write("Source content: " + source);

                barcodeHelper.IncludeLabel = true;
                // Encode runs on the same barcodeHelper instance before SaveImage is called. The
                // returned image is held here but the file is written only by SaveImage.
                System.Drawing.Image barcodeImage = barcodeHelper.Encode(data.Type, data.SourceText, data.Width, data.Height);
                barcodeHelper.SaveImage(data.DestFilename, data.SaveType);

                ValleVan.Tools.Debug.Write("Barcode created to [" + data.DestFilename + "]");
            }
            catch (Exception ex)
            {
                ValleVan.Tools.Debug.Write("Exception: " + ex.ToString());
            }
        }

        /// <summary>
        /// Scans every argument against each option prefix, matched case-insensitively, while the
        /// value keeps its original case. A repeated option overwrites the earlier one, so the last
        /// occurrence wins.
        /// </summary>
        static BarcodeHelperData LoadData(string[] args)
        {
            BarcodeHelperData data = new BarcodeHelperData();

            foreach (string arg in args)
            {
                // The try sits inside the loop, so a bad Base64 or integer value only leaves that
                // one field at its default and parsing continues with the next argument.
                try
                {
                    if (arg.ToUpper().StartsWith("-SOURCETEXT:"))
                        data.SourceText = arg.Substring("-SOURCETEXT:".Length);
                    // -B64SOURCETEXT: cannot also match -SOURCETEXT:, because it starts with -B64.
                    // The two options write the same field, so whichever comes later wins.
                    if (arg.ToUpper().StartsWith("-B64SOURCETEXT:"))
                        data.SourceText = Encoding.UTF8.GetString(Convert.FromBase64String(arg.Substring("-B64SOURCETEXT:".Length)));
                    if (arg.ToUpper().StartsWith("-DEST:"))
                        data.DestFilename = arg.Substring("-DEST:".Length);
                    if (arg.ToUpper().StartsWith("-B64DEST:"))
                        data.DestFilename = Encoding.UTF8.GetString(Convert.FromBase64String(arg.Substring("-B64DEST:".Length)));
                    if (arg.ToUpper().StartsWith("-TYPE:"))
                    {
                        ValleVan.Tools.BarcodeLib.TYPE tmpType = ValleVan.Tools.BarcodeLib.TYPE.QRCode;
                        // Enum.TryParse is case-sensitive here, so an unknown or differently cased
                        // name leaves data.Type at its current value, which is QRCode unless an
                        // earlier -TYPE: set it.
                        if (Enum.TryParse<ValleVan.Tools.BarcodeLib.TYPE>(arg.Substring("-TYPE:".Length), out tmpType))
                            data.Type = tmpType;
                    }
                    if (arg.ToUpper().StartsWith("-WIDTH:"))
                        data.Width = int.Parse(arg.Substring("-WIDTH:".Length));
                    if (arg.ToUpper().StartsWith("-HEIGHT:"))
                        data.Height = int.Parse(arg.Substring("-HEIGHT:".Length));
                    if (arg.ToUpper().StartsWith("-SAVETYPE:"))
                    {
                        ValleVan.Tools.BarcodeLib.SaveTypes tmpSaveType = ValleVan.Tools.BarcodeLib.SaveTypes.PNG;
                        if (Enum.TryParse<ValleVan.Tools.BarcodeLib.SaveTypes>(arg.Substring("-SAVETYPE:".Length), out tmpSaveType))
                            data.SaveType = tmpSaveType;
                    }
                    if (arg.ToUpper().StartsWith("-DEBUG"))
                        data.Debug = true;
                }
                catch (Exception)
                {
                }
            }

            return data;
        }

        #endregion
    }

    class BarcodeHelperData
    {
        public string SourceText { get; set; }
        public string DestFilename { get; set; }
        public ValleVan.Tools.BarcodeLib.TYPE Type { get; set; }

        public int Width { get; set; }
        public int Height { get; set; }
        public ValleVan.Tools.BarcodeLib.SaveTypes SaveType { get; set; }
        public bool Debug { get; set; }

        /// <summary>
        /// Defaults used when no option overrides them: QR code, 300 by 150, PNG output, empty text
        /// and destination.
        /// </summary>
        public BarcodeHelperData()
        {
            SourceText = "";
            DestFilename = "";
            Type = ValleVan.Tools.BarcodeLib.TYPE.QRCode;
            Width = 300;
            Height = 150;
            SaveType = ValleVan.Tools.BarcodeLib.SaveTypes.PNG;
            Debug = false;
        }
    }
}
