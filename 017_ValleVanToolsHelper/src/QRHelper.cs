/*
 * Encodes text into a QR code image and decodes it back, optionally through a compressed form
 * tagged with the prefix kdzv1. Check picks -QRENCODE, -QRDECODE or -QRSTRINGDECODE from the first
 * argument. LoadData turns the named arguments into a QRHelperData, and the matching worker reads
 * the source, applies or strips compression and writes the destination file. QRDecode reads an
 * image with ZXing and decompresses only prefixed content, whereas QRStringDecode reads text and
 * always decompresses it. QREncode and QRDecode log exceptions instead of throwing.
 */
using System;
using System.Text;
using ValleVan.Tools;
using System.IO;
using ValleVan.Tools.Wrapper;

namespace ValleVan.ToolsHelper
{
    public class QRHelper
    {
        /// <summary>
        /// Each of the three QR commands returns true even when the source is missing and nothing
        /// was written.
        /// </summary>
        public static bool Check(string[] cmdArgs)
        {
            bool result = false;
            if (cmdArgs[0].ToUpper().StartsWith("-QRENCODE"))
            {
                QRHelperData data = LoadData(cmdArgs);
                // Encoding needs a source file name or inline -SOURCETEXT:. When both are given,
                // QREncode uses the inline text.
                if (data.SourceFilename.Length > 0 || data.SourceText.Length > 0)  QREncode(data);
                result = true;
            }

            if (cmdArgs[0].ToUpper().StartsWith("-QRDECODE"))
            {
                QRHelperData data = LoadData(cmdArgs);
                if (data.SourceFilename.Length > 0) 
                    if (File.Exists(data.SourceFilename)) QRDecode(data);
                result = true;
            }

            if (cmdArgs[0].ToUpper().StartsWith("-QRSTRINGDECODE"))
            {
                QRHelperData data = LoadData(cmdArgs);
                Debug.Write("Source: " + data.SourceFilename);
                Debug.Write("Source: " + data.DestFilename);
                if (data.SourceFilename.Length > 0) 
                {
                    if (File.Exists(data.SourceFilename))
                    {
                        Debug.Write("Source exists");
                        QRStringDecode(data);
                    }
                }
                result = true;
            }

            Debug.Write("ALVIMEX-ToolsHelper [QR] Done: " + result.ToString());
            return result;
        }

        private static void QREncode(QRHelperData data)
        {
            try
            {
                string content = data.SourceText;
                // The file is read, with the system default code page, only when no inline text
                // was given. An empty file also ends in the exception below.
                if (content.Length == 0) 
                    if (File.Exists(data.SourceFilename)) 
                        content = File.ReadAllText(data.SourceFilename, Encoding.Default);

                if (content.Length == 0)
                {
                    Debug.Write("Source content == null");
                    throw new ArgumentNullException("QRHelperData.SourceFilename and QRHelperData.SourceText");
                }

                QRCodeEncoder encoder = new QRCodeEncoder();

                // The prefix lets QRDecode recognise compressed content. With -Debug the prefixed
                // string is also written next to the output, for example out.jpg.debug.
                if (data.Compressed)
                {
                    content = "kdzv1" + encoder.CompressString(content);
                    if (data.Debug) File.WriteAllText(data.DestFilename + ".debug", content);
                }
                Debug.Write("Source content: " + content);

                // Scale is 3 unless -SCALE: overrides it; the return code is only logged.
                int ret = encoder.TryEncodeToFile(data.DestFilename, content, data.Scale);

                Debug.Write("TryEncodeToFile return: " + ret.ToString() + " Dest: " + data.DestFilename + "   exists: " + File.Exists(data.DestFilename).ToString());
            }
            catch (Exception e)
            {
                Debug.Write("Exception: " + e.ToString());
            }
        }

        private static void QRDecode(QRHelperData data)
        {
            try
            {
                string content;
                // The bitmap is disposed right after decoding so the image file is released. When
                // ZXing finds no code, Decode returns null and reading Text throws, which the
                // catch logs.
                using (System.Drawing.Bitmap image = new System.Drawing.Bitmap(data.SourceFilename))
                    content = new ZXing.BarcodeReader().Decode(image).Text;
                Debug.Write("Source content: " + content);

                // Only text starting with kdzv1 is decompressed, after dropping those 5
                // characters; other QR content is written unchanged.
                if (content.StartsWith("kdzv1")) content = new QRCodeEncoder().DecompressString(content.Substring(5));
                File.WriteAllText(data.DestFilename, content);
            }
            catch (Exception e)
            {
                Debug.Write("Exception: " + e.ToString());
            }
        }

        private static void QRStringDecode(QRHelperData data)
        {
            // The source is read as ASCII. With -Compressed a leading kdzv1 is removed, but
            // DecompressString runs in every case, so the input must be compressed data.
            // Exceptions are not caught here and propagate through Check to Main.
            string content = File.ReadAllText(data.SourceFilename, Encoding.ASCII);
            Debug.Write("Source content: " + content);

            QRCodeEncoder encoder = new QRCodeEncoder();
            if (data.Compressed)
            {
                if (content.StartsWith("kdzv1")) content = content.Substring(5);
            }
            Debug.Write("Source content: " + content);
            content = encoder.DecompressString(content);
            Debug.Write("Decompressed content: " + content);

            File.WriteAllText(data.DestFilename, content);
        }

        private static QRHelperData LoadData(string[] args)
        {
            // Unknown arguments are ignored, and later duplicates overwrite earlier ones. Values
            // are taken literally, not base64-decoded. -SCALE: uses Int32.Parse, so a non-numeric
            // value throws out of LoadData and Check.
            QRHelperData data = new QRHelperData();

            foreach (string s in args)
            {
                // -SOURCETEXT: does not start with "-SOURCE:" because the colon differs, so the
                // two keys never collide.
                if (s.ToUpper().StartsWith("-SOURCE:"))     { data.SourceFilename = s.Substring( 8);  Debug.Write("SourceFile: " + data.SourceFilename + "  exists: " + File.Exists(data.SourceFilename).ToString());  }
                if (s.ToUpper().StartsWith("-SOURCETEXT:")) { data.SourceText     = s.Substring(12); }
                if (s.ToUpper().StartsWith("-DEST:"))       { data.DestFilename   = s.Substring( 6); }
                if (s.ToUpper().StartsWith("-SCALE:"))      { data.Scale          = Int32.Parse(s.Substring(7)); }
                if (s.ToUpper().StartsWith("-COMPRESSED"))  { data.Compressed     = true; }
                if (s.ToUpper().StartsWith("-DEBUG"))       { data.Debug          = true; }
            }

            return data;
        }
    }

    /// <summary>
    /// Holds one parsed QR command. Every string starts empty rather than null, so the Length
    /// checks in Check and QREncode need no null test.
    /// </summary>
    class QRHelperData
    {
        public QRHelperData()
        {
            SourceFilename = "";
            SourceText     = "";
            DestFilename   = "";
            Scale          = 3;
            Compressed     = false;
            Debug          = false;
        }
        
        public string SourceFilename { get; set; }
        public string SourceText { get; set; }
        public string DestFilename { get; set; }
        public Int32 Scale { get; set; }
        public bool Compressed { get; set; }
        public bool Debug { get; set; }
    }
}
