/*
 * Runs the ToolsHelper program end to end by invoking its entry point with command-line switches,
 * then checks the files, images, mails and FTP server state it leaves behind. Each test instance
 * gets its own temporary directory, created in the constructor and removed in Dispose, and P
 * builds paths inside it. QR codes and barcodes are read back with ZXing's BarcodeReader, and
 * local SMTP and FTP servers come from Servers. Many switches carry Base64 of UTF-8 text, built by
 * B64. The ping test rewrites the program's .config and restores it in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

public class ToolsHelperTests : IDisposable
{
    /// <summary>
    /// The assembly that holds QRHelper is the program under test: its EntryPoint is Main, and its
    /// Location is used to find the .config file and the _MailCache folder.
    /// </summary>
    static readonly Assembly program = typeof(ValleVan.ToolsHelper.QRHelper).Assembly;
    /// <summary>
    /// The GUID in "N" format is 32 hex digits without dashes, so each instance gets a folder of
    /// its own.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "vvth" + Guid.NewGuid().ToString("N"));

    public ToolsHelperTests() { Directory.CreateDirectory(dir); }

    /// <summary>
    /// The recursive flag also removes subfolders made by tests, such as "server", "back" and "mein
    /// skript".
    /// </summary>
    public void Dispose() { Directory.Delete(dir, true); }

    // Program.Main, the program's own dispatch of its switches.
    static void Run(params string[] args) => program.EntryPoint.Invoke(null, new object[] { args });

    /// <summary>
    /// Switches named B64... and most mail and FTP switches take their value in this form, so
    /// umlauts, semicolons and colons travel as one plain-ASCII argument.
    /// </summary>
    static string B64(string s) => Convert.ToBase64String(Encoding.UTF8.GetBytes(s));

    string P(string name) => Path.Combine(dir, name);

    static string Decode(string image)
    {
        // The Bitmap is disposed right away so the PNG is not held open when Dispose deletes the
        // folder; if ZXing finds no code, Decode returns null and .Text throws.
        using (var bmp = new Bitmap(image)) return new ZXing.BarcodeReader().Decode(bmp).Text;
    }

    [Fact]
    public void QrEncodeCompressedThenQrDecodeGivesTheText()
    {
        // -COMPRESSED makes the QR content start with "kdzv1" instead of holding the plain text,
        // and -QRDECODE has to turn that back into the original text.
        Run("-QRENCODE", "-SOURCETEXT:Lieferung 4711; Menge 12", "-DEST:" + P("qr.png"), "-SCALE:4", "-COMPRESSED");
        Assert.StartsWith("kdzv1", Decode(P("qr.png")));

        Run("-QRDECODE", "-SOURCE:" + P("qr.png"), "-DEST:" + P("qr.txt"));
        Assert.Equal("Lieferung 4711; Menge 12", File.ReadAllText(P("qr.txt")));
    }

    [Fact]
    public void QrEncodeReadsSourceFileAndSwitchesIgnoreCase()
    {
        // The first source file is written as UTF-8 by WriteAllText; the second is written with
        // Encoding.Default, which depends on runtime and platform, and both must decode to the
        // same text.
        File.WriteAllText(P("in.kd"), "plain text");
        Run("-qrencode", "-source:" + P("in.kd"), "-dest:" + P("qr.png"));
        Assert.Equal("plain text", Decode(P("qr.png")));

        File.WriteAllBytes(P("in.kd"), Encoding.Default.GetBytes("Größe 7"));
        Run("-QRENCODE", "-SOURCE:" + P("in.kd"), "-DEST:" + P("qr2.png"));
        Assert.Equal("Größe 7", Decode(P("qr2.png")));
    }

    [Fact]
    public void QrStringDecodeTurnsCompressedTextBack()
    {
        // The input is built the way -COMPRESSED output looks: "kdzv1" followed by the wrapper's
        // CompressString result. The CRLF between the lines must survive the round trip.
        File.WriteAllText(P("enc.kd"), "kdzv1" + new ValleVan.Tools.Wrapper.QRCodeEncoder().CompressString("Artikel 1\r\nArtikel 2"));
        Run("-QRSTRINGDECODE", "-SOURCE:" + P("enc.kd"), "-DEST:" + P("dec.kd"), "-COMPRESSED");
        Assert.Equal("Artikel 1\r\nArtikel 2", File.ReadAllText(P("dec.kd")));
    }

    [Fact]
    public void BarcodeWritesImageOfText()
    {
        // Type, size and save format are all given here; the next test leaves them out.
        Run("-BARCODE", "-SOURCETEXT:ABC-12345", "-DEST:" + P("bc.png"), "-TYPE:CODE128", "-WIDTH:400", "-HEIGHT:120", "-SAVETYPE:PNG");
        Assert.Equal("ABC-12345", Decode(P("bc.png")));
    }

    [Fact]
    public void BarcodeTakesBase64TextAndDest()
    {
        Run("-BARCODE", "-B64SOURCETEXT:" + B64("Größe 7"), "-B64DEST:" + B64(P("b64.png")));
        Assert.Equal("Größe 7", Decode(P("b64.png")));
    }

    [Fact]
    public void SendMailDeliversToServerAndWritesOk()
    {
        var mails = new List<string>();
        // The sink adds each message it receives to mails; Stop runs before the list is read.
        var sink = Servers.Smtp(mails);
        File.WriteAllText(P("att.txt"), "anhang");
        // Only server, port and the SSL flag are plain; SENDTO joins two recipients with ';', and
        // RESULTFILE receives "OK" on success.
        Run("-SENDMAIL", "-SMTPSERVER:127.0.0.1", "-SMTPPORT:" + sink.Port(), "-USESSL:0", "-FROMNAME:" + B64("lager@example.org"),
            "-SENDTO:" + B64("a@example.org;b@example.org"), "-SUBJECT:" + B64("Bestand"), "-BODY:" + B64("Hallo"),
            "-ATTLIST:" + B64(P("att.txt")), "-RESULTFILE:" + B64(P("mail.res")));
        sink.Stop();

        Assert.Equal("OK", File.ReadAllText(P("mail.res")));
        string mail = Assert.Single(mails);
        Assert.Contains("Subject: Bestand", mail);
        Assert.Contains("a@example.org", mail);
        Assert.Contains("att.txt", mail);
    }

    [Fact]
    public void SendMailFailingWithTryAgainWritesErrorAndCachesMail()
    {
        File.WriteAllText(P("att.txt"), "anhang");
        // FreePort gives a port with nothing listening, so delivery fails. With -TRYAGAIN the
        // program writes an ERROR line and keeps the mail as a .kdx file in _MailCache. The
        // attachment list ends with ';', leaving an empty last entry.
        Run("-SENDMAIL", "-SMTPSERVER:127.0.0.1", "-SMTPPORT:" + Servers.FreePort(), "-USESSL:0", "-FROMNAME:" + B64("lager@example.org"),
            "-SENDTO:" + B64("a@example.org"), "-SUBJECT:" + B64("Wiederholen"), "-BODY:" + B64("x"), "-RESULTFILE:" + B64(P("mail.res")), "-TRYAGAIN",
            "-ATTLIST:" + B64(P("att.txt") + ";"));
        Assert.StartsWith("ERROR", File.ReadAllText(P("mail.res")));
        // The cache lies beside the program's assembly, outside the test folder, so it is shared.
        // The subject filter picks this test's mail, and the files are deleted by hand afterwards.
        string cache = Path.Combine(Path.GetDirectoryName(program.Location) + @"\", "_MailCache");
        var cached = Directory.GetFiles(cache, "*.kdx").Select(File.ReadAllText).Where(x => x.Contains("Wiederholen")).ToArray();
        Assert.Contains("name=\"att.txt\"", Assert.Single(cached));
        foreach (var f in Directory.GetFiles(cache)) File.Delete(f);
    }

    [Fact]
    public void SendFtpThenRecvFtpMovesTheFile()
    {
        string server = P("server"), back = P("back");
        Directory.CreateDirectory(server);
        Directory.CreateDirectory(back);
        File.WriteAllText(P("lfs.txt"), "Lieferschein");
        // The port is chosen first because the server starts on it and -FTPSERVER carries it as
        // host:port.
        int port = Servers.FreePort();
        using (var ftp = Servers.Ftp(server, port))
        {
            // Kill in the finally block stops the server even when an assertion throws.
            try
            {
                string[] login = { "-FTPSERVER:" + B64("127.0.0.1:" + port), "-USERNAME:" + B64("u"), "-PASSWORD:" + B64("p") };
                // The same login switches serve both commands, and Prepend puts the command switch
                // first.
                Run(login.Concat(new[] { "-FILE:" + B64(P("lfs.txt")), "-RESULTFILE:" + B64(P("send.res")) }).Prepend("-SENDFTP").ToArray());
                Assert.Equal("OK", File.ReadAllText(P("send.res")));
                Assert.Equal("Lieferschein", File.ReadAllText(Path.Combine(server, "lfs.txt")));

                // -REMOVE TRUE deletes the server copy after download, which the File.Exists check
                // below proves.
                Run(login.Concat(new[] { "-FILEPATTERN:" + B64("*.txt"), "-DESTPATH:" + B64(back), "-REMOVE:" + B64("TRUE"), "-RESULTFILE:" + B64(P("recv.res")) }).Prepend("-RECVFTP").ToArray());
                Assert.Equal("OK", File.ReadAllText(P("recv.res")));
                Assert.Equal("Lieferschein", File.ReadAllText(Path.Combine(back, "lfs.txt")));
                Assert.False(File.Exists(Path.Combine(server, "lfs.txt")));

                // A file over 2 GB (sparse) is listed with its full size.
                using (var big = File.Create(Path.Combine(server, "big.mpg"))) big.SetLength(3L << 30);
                // 3L << 30 is 3 × 1,073,741,824 = 3,221,225,472, beyond Int32's 2,147,483,647.
                // GetFileListVO lines start with the name, a tab and the size, so the size must be
                // kept as a 64-bit number.
                Assert.StartsWith("big.mpg\t3221225472\t", new ValleVan.Tools.SimpleFtp("127.0.0.1:" + port, "u", "p").GetFileListVO());
            }
            finally { ftp.Kill(); }
        }
    }

    [Fact]
    public void CreateShortcutWritesShortcutFile()
    {
        // The shortcut file is read back as text with Key=value lines ending in '\n'.
        Run("-CREATESHORTCUT", "-FILENAME:" + P("WD4000.lnk"), "-TARGET:/opt/wd/sfwin2.exe", "-ARGS:-mandant 2", "-WORKINGDIR:/opt/wd");
        string lnk = File.ReadAllText(P("WD4000.lnk"));
        Assert.Contains("TargetPath=/opt/wd/sfwin2.exe\n", lnk);
        Assert.Contains("Arguments=-mandant 2\n", lnk);
        Assert.Contains("WorkingDirectory=/opt/wd\n", lnk);
    }

    [Fact]
    public void PyxFileRunsScriptWithSpacesInPathWrittenAsPercent20()
    {
        Directory.CreateDirectory(P("mein skript"));
        // The script has a #NAME header, and its code sits between the BEGIN and END SOURCE
        // markers. That code writes 6*7 = 42 to py.txt, so the file's content proves the script
        // ran; the raw r'' string keeps backslashes in the temp path literal.
        File.WriteAllText(P("mein skript/t.py"), "#NAME:Test\n#=====BEGIN SOURCE=====#\nwith open(r'" + P("py.txt") + "', 'w') as f: f.write('%d' % (6*7))\n#=====END SOURCE=====#\n");
        // The path is passed with "%20%" in place of the space, so the program must turn it back
        // into a space to find "mein skript/t.py".
        Run("-PYXFILE", "-SOURCE:" + P("mein%20%skript/t.py"));
        Assert.Equal("42", File.ReadAllText(P("py.txt")));
    }

    [Fact]
    public void PingTesterListsEndpointsOnlineAndOffline()
    {
        // 127.0.0.77 never answers: .ci/test drops its echo replies (every other 127.x address answers on Linux).
        string config = program.Location + ".config", shipped = File.ReadAllText(config);
        // The config sets a 1000 ms interval and two endpoints in the Name=...;IP=... form; the
        // shipped text is restored in the finally block.
        File.WriteAllText(config, "<configuration><appSettings><add key='PingInterval' value='1000'/>" +
            "<add key='PingEndpoint1' value='Name=Hier;IP=127.0.0.1'/><add key='PingEndpoint2' value='Name=Niemand;IP=127.0.0.77'/></appSettings></configuration>");
        string[] lines = null;
        // Mono's WinForms posts async completions (the pings') to the thread that first used WinForms in
        // this process, an earlier test's; without its context they come on the thread pool.
        var ui = new Thread(() => { WindowsFormsSynchronizationContext.AutoInstall = false; Run("-PINGTESTERGUI"); });
        ui.SetApartmentState(ApartmentState.STA);
        ui.Start();
        try
        {
            // Polls up to 150 × 100 ms = 15 s. The ListBox is read through Invoke on the form's
            // thread, and the form is closed once both rows have left "Unknown", which lets Main
            // return.
            for (int i = 0; i < 150; i++)
            {
                Thread.Sleep(100);
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Ping Tester");
                if (form == null) continue;
                lines = (string[])form.Invoke(new Func<string[]>(() => ((ListBox)form.Controls[0]).Items.Cast<string>().ToArray()));
                if (lines.Length == 2 && !lines.Any(l => l.Contains("Unknown")))
                {
                    form.Invoke(new Action(form.Close));
                    break;
                }
            }
            // If Main has not returned within 5 s, the message shows the last rows read.
            Assert.True(ui.Join(5000), string.Join("|", lines ?? new string[0]));
        }
        finally { File.WriteAllText(config, shipped); WindowsFormsSynchronizationContext.AutoInstall = true; }
        Assert.StartsWith("Hier", lines[0]);
        Assert.Contains("[      127.0.0.1]  Online", lines[0]);
        Assert.StartsWith("Niemand", lines[1]);
        Assert.Contains("[     127.0.0.77]  Offline", lines[1]);
        Assert.EndsWith("TimedOut", lines[1]);
    }

    [Fact]
    public void PingEndpointConfigParsing()
    {
        // The endpoint type is reached by reflection; CreateInstance with true also accepts a
        // non-public constructor. Parse makes a fresh instance for each call.
        var type = program.GetType("ValleVan.ToolsHelper.PingTesterEndpoint");
        string Parse(string config, string prop)
        {
            object ep = Activator.CreateInstance(type, true);
            type.GetMethod("Load").Invoke(ep, new object[] { config });
            return (string)type.GetProperty(prop).GetValue(ep);
        }
        // A trailing field without '=' is ignored, and a missing IP leaves IpAddress as "" rather
        // than null.
        Assert.Equal("Drucker", Parse("Name=Drucker;IP=127.0.0.9", "Name"));
        Assert.Equal("127.0.0.9", Parse("Name=Drucker;IP=127.0.0.9;Rest", "IpAddress"));
        Assert.Equal("", Parse("Name=Drucker", "IpAddress"));
    }
}
