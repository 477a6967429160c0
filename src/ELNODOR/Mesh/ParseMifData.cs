/*
 * Wraps one chunk's payload as ASCII text and turns it back into bytes, with no length prefix.
 */
using System.IO;

namespace ELNODOR.Mesh
{
    public class ParseMifData
    {
        public ParseMifData(string text) => Text = text;

        public string Text { get; set; }

        public static ParseMifData Parse(byte[] buffer, int offset = 0, int length = -1)
        {
            if (length < 0)
                length = buffer.Length - offset;
            // ToArray copies the whole slice, and ASCII decoding turns any byte above 127 into
            // '?'.
            MemoryStream stream = new MemoryStream(buffer, offset, length);
            return new ParseMifData(System.Text.Encoding.ASCII.GetString(stream.ToArray()));
        }

        public byte[] GetBytes() => System.Text.Encoding.ASCII.GetBytes(Text);
    }
}
