/*
 * Gives each test a directory under the temp path, made unique by a dashless GUID and created in
 * the constructor. File joins a name onto it. Dispose deletes it recursively and ignores
 * IOException, so a file still held open does not fail the test.
 */
using System;
using System.IO;

namespace ValleVan.Tools.Tests
{
    /// <summary>A fresh directory per test, removed afterwards.</summary>
    public class TempDir : IDisposable
    {
        public string Path { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "vvtools-" + Guid.NewGuid().ToString("N"));

        public TempDir() { Directory.CreateDirectory(Path); }

        public string File(string name) { return System.IO.Path.Combine(Path, name); }

        public void Dispose() { try { Directory.Delete(Path, true); } catch (IOException) { } }
    }
}
