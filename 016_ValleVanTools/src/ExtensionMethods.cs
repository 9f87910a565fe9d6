/*
 * Adds big-endian 32-bit read and write helpers for memory-mapped view streams. These can
 * optionally address the stream by slot index, where each slot is four bytes. A string helper
 * extracts one field from delimiter-separated text.
 */
using System;
using System.Linq;
using System.Text;
using System.IO.MemoryMappedFiles;

namespace ValleVan.Tools
{
    public static class ExtensionMethods
    {
        public static UInt32 ReadUInt32(this MemoryMappedViewStream stream) 
        {
            UInt32 v = 0;
            try
            {
                byte[] b = new byte[4];
                // Bytes are combined most significant first, so 00 00 01 02 gives 258. A short
                // read or any exception returns 0, so a result of 0 cannot tell a stored zero from
                // a failure.
                if (stream.Read(b, 0, 4) == 4)
                {
                    v = (UInt32) (b[0] * 0x01000000);
                    v += (UInt32) (b[1] * 0x00010000);
                    v += (UInt32) (b[2] * 0x00000100);
                    v += (UInt32) (b[3]);
                }
            }
            catch (Exception) { }  
            return v; 
        }

        public static UInt32 ReadUInt32(this MemoryMappedViewStream stream, Int64 startPos)
        {
            // startPos counts 4-byte slots, not bytes: slot 3 starts at byte 12.
            stream.Position = startPos * 4;
            return ReadUInt32(stream);
        }

        public static void WriteUInt32(this MemoryMappedViewStream stream, UInt32 value)
        {
            try
            {
                byte[] b = new byte[4];
                // Splits the value most significant byte first, mirroring ReadUInt32. Exceptions
                // propagate to the caller.
                b[0] = (byte) ((value & 0xff000000) >> 24);
                b[1] = (byte) ((value & 0x00ff0000) >> 16);
                b[2] = (byte) ((value & 0x0000ff00) >> 8);
                b[3] = (byte)  (value & 0x000000ff);

                stream.Write(b, 0, 4);
            }
            catch (Exception) { throw; }
        }

        public static void WriteUInt32(this MemoryMappedViewStream stream, UInt32 value, Int64 startPos)
        {
            stream.Position = startPos * 4;
            WriteUInt32(stream, value);
        }

        /// <summary>
        /// Returns the field at zeroBasedPos between token characters, or "" when there are fewer
        /// fields. Consecutive delimiters give empty fields. For example, "a;bc;d".Token(';', 1)
        /// appends 'b' and 'c' while tokenPos is 1 and returns "bc".
        /// </summary>
        public static string Token(this string source, char token, int zeroBasedPos)
        {
            StringBuilder sb = new StringBuilder();
            Int32 tokenPos = 0;
            for (int i = 0; i < source.Length; i++)
            {
                if (source[i] == token)
                {
                    // Scanning stops at the first delimiter found once tokenPos has passed the
                    // wanted field. Characters before that point are already skipped, because
                    // tokenPos no longer matches.
                    if (tokenPos > zeroBasedPos)
                    {
                        break;
                    }
                    tokenPos ++;
                }
                else
                {
                    if (tokenPos == zeroBasedPos)
                        sb.Append(source[i]);
                }
            }
            return sb.ToString();
        }
    }
}
