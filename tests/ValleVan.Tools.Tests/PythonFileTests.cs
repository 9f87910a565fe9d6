/*
 * Checks how PythonFile reads the header comments of a script saved by Py.Write and how
 * PythonCache follows those files on disk. Header lines give name, author, date, execute times, an
 * interval with a unit suffix and an on-start flag. The source is the text between the BEGIN and
 * END markers.
 */
using System;
using System.IO;
using Xunit;

namespace ValleVan.Tools.Tests
{
    public class PythonFileTests
    {
        [Fact]
        public void HeaderGivesNameAndSchedule()
        {
            using (TempDir dir = new TempDir())
            {
                string pyx = Py.Write(dir.File("job.pyx"),
                    "#NAME:Job\r\n#AUTHOR:me\r\n#DATE:2024-01-31\r\n#EXECUTETIMES:08:30; 12:05;9\r\n#EXECUTEINTERVAL:5M\r\n#EXECUTEONSTART:true\r\n", "x = 1");
                PythonFile job = new PythonFile();
                Assert.True(job.LoadFromFile(pyx));
                Assert.Equal("Job", job.Name);
                Assert.Equal("me", job.Author);
                Assert.Equal("2024-01-31", job.Date);
                Assert.Equal("x = 1", job.Source);
                Assert.Equal(new[] { "08:30", "12:05" }, job.ExecuteTimes.ConvertAll(t => t.ToString("HH:mm")));
                Assert.Equal(TimeSpan.FromMinutes(5), job.ExecuteInterval);
                // LastExecution is MinValue for this on-start script. The plain script below,
                // without the flag, has it set when loaded.
                Assert.Equal(DateTime.MinValue, job.LastExecution);

                PythonFile plain = new PythonFile();
                // 2H means two hours.
                Assert.True(plain.LoadFromFile(Py.Write(dir.File("plain.py"), "#EXECUTEINTERVAL:2H\r\n", "y = 2")));
                Assert.Equal(TimeSpan.FromHours(2), plain.ExecuteInterval);
                Assert.NotEqual(DateTime.MinValue, plain.LastExecution);

                File.WriteAllText(dir.File("bare.py"), "z = 3");
                // A file without the source markers does not load.
                Assert.False(new PythonFile().LoadFromFile(dir.File("bare.py")));
            }
        }

        [Fact]
        public void CacheReloadsChangedFilesAndDropsDeletedOnes()
        {
            using (TempDir dir = new TempDir())
            {
                string a = Py.Write(dir.File("a.py"), "", "a = 1");
                string b = Py.Write(dir.File("b.pyx"), "", "b = 1");
                PythonCache cache = new PythonCache();
                // Both the .py and the .pyx file count.
                Assert.Equal(2, cache.LoadFromDirectory(dir.Path));
                PythonFile first = cache.GetFile(a);
                // An unchanged file gives back the same cached object.
                Assert.Same(first, cache.GetFile(a));

                Py.Write(a, "", "a = 2");
                // The write time is moved a minute ahead so the cache sees a newer file even if
                // the rewrite lands within the clock's resolution.
                File.SetLastWriteTime(a, DateTime.Now.AddMinutes(1));
                Assert.Equal("a = 2", cache.GetFile(a).Source);

                File.Delete(b);
                // Check drops entries whose files no longer exist.
                cache.Check();
                Assert.Equal(new[] { a }, cache.GetFiles().ConvertAll(f => f.Filename));
            }
        }
    }
}
