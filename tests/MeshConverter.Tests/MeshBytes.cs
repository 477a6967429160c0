using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace MeshConverter.Tests
{
    /// <summary>
    /// Builds mesh files as src/ELNODOR/Mesh reads them: "MSH", a version byte, then chunks of
    /// int32 id, int32 length and the payload.
    /// </summary>
    static class MeshBytes
    {
        public static byte[] Build(byte version, params byte[][] chunks)
        {
            return Encoding.ASCII.GetBytes("MSH").Concat(new[] { version }).Concat(chunks.SelectMany(c => c)).ToArray();
        }

        public static byte[] Chunk(int id, byte[] payload)
        {
            return Ints(id, payload.Length).Concat(payload).ToArray();
        }

        public static byte[] Ints(params int[] values)
        {
            return values.SelectMany(System.BitConverter.GetBytes).ToArray();
        }

        /// <summary>
        /// Chunk 5: one triangle and one draw call using bone 0; the extended layout adds the
        /// section and a box of six floats.
        /// </summary>
        public static byte[] Faces(bool extended, int section = 0)
        {
            var dc = Ints(3, 0, 1).Concat(extended ? Ints(section).Concat(new byte[24]) : new byte[0]).Concat(Ints(1, 0));
            return Chunk(5, Ints(1, 1).Concat(new byte[] { 0, 0, 1, 0, 2, 0 }).Concat(dc).ToArray());
        }

        public static byte[] MifData(string text)
        {
            return Chunk(3, Encoding.ASCII.GetBytes(text));
        }

        /// <summary>Chunk 6 with one 88-byte bone record.</summary>
        public static byte[] OneBone(string name)
        {
            return Chunk(6, Ints(1).Concat(Encoding.ASCII.GetBytes(name.PadRight(32, '\0'))).Concat(new byte[56]).ToArray());
        }

        public static Dictionary<int, byte[]> ChunksOf(byte[] file)
        {
            var chunks = new Dictionary<int, byte[]>();
            var reader = new BinaryReader(new MemoryStream(file, 4, file.Length - 4));
            while (reader.BaseStream.Position < reader.BaseStream.Length)
            {
                int id = reader.ReadInt32();
                chunks[id] = reader.ReadBytes(reader.ReadInt32());
            }
            return chunks;
        }
    }
}
