/*
 * Tests IniFile reading and editing and CachedIniFileWriter's delayed writes, each on files in a
 * TempDir. Section and key lookups ignore case, and lines starting with / or * are comments, not
 * entries. IniFile writes through and rereads a file that has changed. The cached writer changes
 * only memory until Write.
 */
using System.IO;
using Xunit;

namespace ValleVan.Tools.Tests
{
    public class IniFileTests
    {
        /// <summary>
        /// [Path] has one real entry and two comment lines. [Last] lets the tests check that later
        /// sections survive edits.
        /// </summary>
        const string Text = "[Path]\nMain=C:\\sfwin\n/ a comment\n* another\n[DRT]\nTimer=5000\nRemoteServer=srv\n[Last]\nx=1\n";

        [Fact]
        public void ReadsSectionsAndEntriesIgnoringCaseAndComments()
        {
            using (TempDir dir = new TempDir())
            {
                File.WriteAllText(dir.File("setup.ini"), Text);
                IniFile ini = new IniFile(dir.File("setup.ini"));
                Assert.Equal("C:\\sfwin", ini.GetString("path", "MAIN", ""));
                Assert.Equal(5000, ini.GetInt("DRT", "Timer", 1));
                Assert.Equal(7, ini.GetInt("DRT", "Missing", 7));
                Assert.Equal("def", ini.GetString("Nope", "Main", "def"));
                // Section names keep the file's casing and order.
                Assert.Equal(new[] { "Path", "DRT", "Last" }, ini.Sections.ConvertAll(s => s.SectionName));
                // Comment lines are not counted as entries.
                Assert.Single(ini.Sections[0].Entries);
            }
        }

        [Fact]
        public void RereadsTheFileWhenItChanges()
        {
            using (TempDir dir = new TempDir())
            {
                File.WriteAllText(dir.File("a.ini"), "[A]\nk=1\n");
                IniFile ini = new IniFile(dir.File("a.ini"));
                Assert.Equal("1", ini.GetString("A", "k", ""));
                File.WriteAllText(dir.File("a.ini"), "[A]\nk=22\n");
                // The same instance sees the new value with no reopen, because the changed file is
                // read again.
                Assert.Equal("22", ini.GetString("A", "k", ""));
            }
        }

        [Fact]
        public void SetStringReplacesOrAddsInItsOwnSection()
        {
            using (TempDir dir = new TempDir())
            {
                File.WriteAllText(dir.File("setup.ini"), Text);
                IniFile ini = new IniFile(dir.File("setup.ini"));
                // An existing key is replaced in place and takes the caller's casing (timer). A
                // new key in an existing section goes after that section's last line, comments
                // included. A new section is appended at the end.
                Assert.True(ini.SetString("drt", "timer", "100"));
                Assert.True(ini.SetString("Path", "Backup", "D:\\b"));
                Assert.True(ini.SetInt("New", "n", 3));
                // Line endings are normalised, so the comparison does not depend on which ending
                // the writer uses.
                Assert.Equal("[Path]\nMain=C:\\sfwin\n/ a comment\n* another\nBackup=D:\\b\n[DRT]\ntimer=100\nRemoteServer=srv\n[Last]\nx=1\n[New]\nn=3\n",
                    File.ReadAllText(dir.File("setup.ini")).Replace("\r\n", "\n"));
                Assert.Equal("D:\\b", ini.GetString("PATH", "backup", ""));
                Assert.Equal("1", ini.GetString("Last", "x", ""));
            }
        }

        [Fact]
        public void SetStringCreatesAMissingFile()
        {
            using (TempDir dir = new TempDir())
            {
                IniFile ini = new IniFile(dir.File("new.ini"));
                Assert.True(ini.SetString("S", "a", "b"));
                Assert.Equal("b", ini.GetString("S", "a", ""));
            }
        }

        [Fact]
        public void CachedWriterKeepsChangesUntilWrite()
        {
            using (TempDir dir = new TempDir())
            {
                File.WriteAllText(dir.File("c.ini"), "[A]\nk=1\n");
                CachedIniFileWriter ini = new CachedIniFileWriter(dir.File("c.ini"));
                Assert.Equal("1", ini.GetString("A", "k", ""));
                ini.SetString("a", "K", "2");
                ini.SetString("A", "j", "3");
                ini.SetInt("B", "n", 4);
                // Before Write the file on disk is untouched.
                Assert.Equal("[A]\nk=1\n", File.ReadAllText(dir.File("c.ini")));
                Assert.True(ini.Write());
                // Unlike IniFile, the cached writer keeps the existing key's casing (k), adds j
                // after it and puts a blank line after each section.
                Assert.Equal("[A]\nk=2\nj=3\n\n[B]\nn=4\n\n", File.ReadAllText(dir.File("c.ini")).Replace("\r\n", "\n"));

                // This writer never read before its change, yet Write keeps [A] from the file.
                CachedIniFileWriter unread = new CachedIniFileWriter(dir.File("c.ini"));
                unread.SetString("B", "n", "5");
                Assert.Equal("2", unread.GetString("A", "k", ""));
                Assert.True(unread.Write());
                Assert.Equal("[A]\nk=2\nj=3\n\n[B]\nn=5\n\n", File.ReadAllText(dir.File("c.ini")).Replace("\r\n", "\n"));
            }
        }
    }
}
