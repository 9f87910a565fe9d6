/*
 * Covers a FileCipher round trip and salted Hash checks. A wrong password or a missing input file
 * gives false, not an exception. Encoding the same password twice gives different strings, yet
 * Check accepts both. Check is case-sensitive and rejects a malformed stored string.
 */
using System.IO;
using Xunit;

namespace ValleVan.Tools.Tests
{
    public class SecurityTests
    {
        [Fact]
        public void FileCipherEncryptsAndDecryptsAFile()
        {
            using (TempDir dir = new TempDir())
            {
                File.WriteAllText(dir.File("plain.txt"), "Lieferschein 4711");
                Assert.True(FileCipher.EncryptFile(dir.File("plain.txt"), dir.File("crypt.bin"), "pw"));
                // The plaintext must not appear in the encrypted file.
                Assert.DoesNotContain("4711", File.ReadAllText(dir.File("crypt.bin")));
                Assert.True(FileCipher.DecryptFile(dir.File("crypt.bin"), dir.File("back.txt"), "pw"));
                Assert.Equal("Lieferschein 4711", File.ReadAllText(dir.File("back.txt")));
                Assert.False(FileCipher.DecryptFile(dir.File("crypt.bin"), dir.File("wrong.txt"), "other"));
                Assert.False(FileCipher.EncryptFile(dir.File("missing.txt"), dir.File("x.bin"), "pw"));
            }
        }

        [Fact]
        public void HashChecksSaltedPasswordsAndRejectsWrongOnes()
        {
            Hash hash = new Hash();
            string stored = hash.Encode("geheim");
            Assert.NotEqual(stored, hash.Encode("geheim"));
            Assert.True(hash.Check("geheim", stored));
            Assert.False(hash.Check("Geheim", stored));
            Assert.False(hash.Check("geheim", "short"));
        }
    }
}
