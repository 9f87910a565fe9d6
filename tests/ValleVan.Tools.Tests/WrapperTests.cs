/*
 * Tests the wrapper classes that ValleVan.Tools gives hosts. It covers the class factory, which
 * loads assemblies and builds objects by type name with zero to four constructor arguments, and
 * the plain and cached INI wrappers, which work on one shared file. It also covers the QR encoder,
 * whose PNG output is read back with ZXing.
 */
using System;
using System.Drawing;
using System.IO;
using Xunit;
using Factory = ValleVan.Tools.Wrapper.ClassFactory;

namespace ValleVan.Tools.Tests
{
    /// <summary>A class with a four-argument constructor for the class factory.</summary>
    public class Delivery
    {
        public readonly string Text;
        /// <summary>
        /// Joins all four arguments with '/' and writes the date as yyyyMMdd, so one string shows
        /// that GetClassByName4 passed each value in order: LS1, 2 and 1.5m give LS1/2/1.5/
        /// followed by eight date digits.
        /// </summary>
        public Delivery(string number, int position, decimal quantity, DateTime date) { Text = number + "/" + position + "/" + quantity + "/" + date.ToString("yyyyMMdd"); }
    }

    public class WrapperTests
    {
        [Fact]
        public void ClassFactoryLoadsAssembliesAndCreatesClassesByName()
        {
            Factory factory = new Factory();
            // Before any LoadAssembly call the factory finds no type by this name and returns null
            // rather than throwing.
            Assert.Null(factory.GetClassByName0("ValleVan.Tools.Hash"));
            Assert.True(factory.LoadAssembly(typeof(Hash).Assembly.Location));
            // LoadAssembly takes an assembly name as well as a file path, while a path that does
            // not exist gives false below.
            Assert.True(factory.LoadAssembly("ValleVan.Tools"));
            Assert.True(factory.LoadAssembly(typeof(Delivery).Assembly.Location));
            Assert.False(factory.LoadAssembly("/no/such/Library.dll"));

            Assert.IsType<Hash>(factory.GetClassByName0("ValleVan.Tools.Hash"));
            Assert.Equal("a.ini", ((IniFile)factory.GetClassByName1("ValleVan.Tools.IniFile", "a.ini")).Filename);
            Assert.Equal("n", ((Wrapper.XML.XmlAttribute)factory.GetClassByName2("ValleVan.Tools.Wrapper.XML.XmlAttribute", "n", "v")).GetName());
            Assert.Equal(5, ((SimpleFtpFile)factory.GetClassByName3("ValleVan.Tools.SimpleFtpFile", "f.txt", 5, DateTime.Now)).Size);
            Assert.Equal("LS1/2/1.5/20240131", ((Delivery)factory.GetClassByName4(typeof(Delivery).FullName, "LS1", 2, 1.5m, new DateTime(2024, 1, 31))).Text);
            // A known class without a matching constructor throws MissingMethodException, whereas
            // an unknown class name below returns null.
            Assert.Throws<MissingMethodException>(() => factory.GetClassByName1("ValleVan.Tools.Hash", "no such constructor"));
            Assert.Null(factory.GetClassByName0("ValleVan.Tools.Nothing"));
        }

        [Fact]
        public void IniWrappersReadAndWrite()
        {
            using (TempDir dir = new TempDir())
            {
                string file = dir.File("w.ini");
                File.WriteAllText(file, "[Main]\nPort=21\n");
                Wrapper.IniFile ini = new Wrapper.IniFile();
                // Before Open no file is attached, so the default value comes back.
                Assert.Equal("none", ini.GetString("Main", "Port", "none"));
                Assert.True(ini.Open(file));
                Assert.Equal(21, ini.GetInt("Main", "Port", 0));
                Assert.True(ini.SetString("Main", "Host", "srv"));
                Assert.True(ini.SetInt("Other", "N", 2));

                Wrapper.CachedIniFileWriter cached = new Wrapper.CachedIniFileWriter(file);
                // The section and key are given in lower case and still find the Host value that
                // ini.SetString wrote, so that write reached the file.
                Assert.Equal("srv", cached.GetString("main", "host", ""));
                Assert.True(cached.SetInt("Main", "Port", 2121));
                // The cached writer keeps its change in memory, so the file holds 21 until Write
                // and 2121 after it; Other/N=2 from the plain wrapper survives the rewrite.
                Assert.Equal(21, ini.GetInt("Main", "Port", 0));
                Assert.True(cached.Write());
                Assert.Equal(2121, ini.GetInt("Main", "Port", 0));
                Assert.Equal(2, ini.GetInt("Other", "N", 0));
            }
        }

        static string Decode(string png)
        {
            // ZXing's Decode returns null for an image with no code, and ?. then makes this method
            // return null.
            using (Bitmap bmp = new Bitmap(png))
                return new ZXing.BarcodeReader().Decode(bmp)?.Text;
        }

        [Fact]
        public void EncodeToFileWritesAReadableQRCode()
        {
            using (TempDir dir = new TempDir())
            {
                Wrapper.QRCodeEncoder encoder = new Wrapper.QRCodeEncoder();
                Assert.Equal(0, encoder.EncodeToFile(dir.File("qr.png"), "LS 4711", 4, 2, "H"));
                Assert.Equal("LS 4711", Decode(dir.File("qr.png")));

                string longText = new string('x', 300);
                // At these arguments 300 characters do not fit, so EncodeToFile throws
                // DataTooLongException; TryEncodeToFile with the same text returns 0 and writes a
                // PNG that decodes back to it.
                Assert.Throws<QRCoder.Exceptions.DataTooLongException>(() => encoder.EncodeToFile(dir.File("big.png"), longText, 2, 1, "M"));
                Assert.Equal(0, encoder.TryEncodeToFile(dir.File("big.png"), longText, 2));
                Assert.Equal(longText, Decode(dir.File("big.png")));

                // Bad arguments give negative codes instead of exceptions: an empty file name
                // gives -3001, empty text -3002, 0 as the third argument -3003 and 41 as the
                // fourth -3004.
                Assert.Equal(-3001, encoder.EncodeToFile("", "x", 4, 1, "M"));
                Assert.Equal(-3002, encoder.EncodeToFile(dir.File("e.png"), "", 4, 1, "M"));
                Assert.Equal(-3003, encoder.EncodeToFile(dir.File("e.png"), "x", 0, 1, "M"));
                Assert.Equal(-3004, encoder.EncodeToFile(dir.File("e.png"), "x", 4, 41, "M"));
            }
        }
    }
}
