/*
 * Reads and writes hitbox records of a fixed 96 bytes. Each record is a 32-byte ASCII name, a
 * position vector, a 3×3 axes matrix, a second position vector and 4 trailing bytes kept raw.
 * Positions is a 2×3 array: row 0 is read before the axes and row 1 after them, and GetBytes
 * writes them back in the same order. ParseMany reads the Int32 count that
 * ArrayExtensions.GetBytes writes for Hitbox[] and then that many records.
 */
using System;
using System.IO;
using System.Text;

namespace ELNODOR.Mesh
{
    public class Hitbox
    {
        /// <summary>
        /// 32 name bytes + 3 floats × 4 + 9 floats × 4 + 3 floats × 4 + 4 raw bytes = 32 + 12 + 36
        /// + 12 + 4 = 96.
        /// </summary>
        private const int BinaryLength = 96;

        public Hitbox(string name, float[,] positions, float[,] axes, byte[] bytes)
        {
            Name = name;
            Positions = positions;
            Axes = axes;
            Bytes = bytes;
        }

        public string Name { get; set; }
        public float[,] Positions { get; set; }
        public float[,] Axes { get; set; }
        public byte[] Bytes { get; set; }

        /// <summary>
        /// Parses many hitboxes from a byte array.
        /// </summary>
        /// <param name="buffer">The byte array.</param>
        /// <param name="offset">The offset. Defaults to 0.</param>
        /// <returns>An array of hitboxes.</returns>
        public static Hitbox[] ParseMany(byte[] buffer, int offset = 0)
        {
            var memStream = new MemoryStream(buffer, offset, buffer.Length - offset);
            var reader = new BinaryReader(memStream);
            // A negative count throws OverflowException here. A count larger than the data makes
            // Parse throw EndOfStreamException on a short record.
            var hitboxes = new Hitbox[reader.ReadInt32()];
            for (var i = 0; i < hitboxes.Length; i++)
            {
                hitboxes[i] = Parse(reader.ReadBytes(BinaryLength));
            }
            return hitboxes;
        }
    
        /// <summary>
        /// Parses a hitbox from a byte array.
        /// </summary>
        /// <param name="buffer">The byte array.</param>
        /// <param name="offset">The offset. Defaults to 0.</param>
        /// <returns>A hitbox.</returns>
        public static Hitbox Parse(byte[] buffer, int offset = 0)
        {
            var memStream = new MemoryStream(buffer, offset, buffer.Length - offset);
            var reader = new BinaryReader(memStream);
            // Trailing NULs are cut off the 32-byte name, and bytes above 0x7F decode to '?'.
            var name = Encoding.ASCII.GetString(reader.ReadBytes(32)).TrimEnd('\0');
            var positions = new float[2, 3];
            for (var i = 0; i < 3; i++)
            {
                positions[0, i] = reader.ReadSingle();
            }
            var axes = new float[3, 3];
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    axes[i, j] = reader.ReadSingle();
                }
            }
            for (var i = 0; i < 3; i++)
            {
                positions[1, i] = reader.ReadSingle();
            }

            // These four bytes are kept unchanged and written back by GetBytes exactly as read.
            var bytes = reader.ReadBytes(4);

            return new Hitbox(name, positions, axes, bytes);
        }
        
        /// <summary>
        /// Gets the bytes representing this hitbox.
        /// </summary>
        /// <returns>The bytes.</returns>
        public byte[] GetBytes()
        {
            var memStream = new MemoryStream();
            var writer = new BinaryWriter(memStream);
            // PadRight only lengthens the name, so a name over 32 characters fails the length
            // check. A non-ASCII character becomes a single '?' byte.
            var nameBytes = Encoding.ASCII.GetBytes(Name.PadRight(32, '\0'));
            if (nameBytes.Length != 32)
            {
                throw new InvalidOperationException("A hitboxe's name cannot be longer than 32 bytes!");
            }
            writer.Write(nameBytes);
            for (var i = 0; i < 3; i++)
            {
                writer.Write(Positions[0, i]);
            }
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    writer.Write(Axes[i, j]);
                }
            }
            for (var i = 0; i < 3; i++)
            {
                writer.Write(Positions[1, i]);
            }

            // The record comes out at 96 bytes, matching BinaryLength, only when Bytes holds
            // exactly four bytes.
            writer.Write(Bytes);

            return memStream.ToArray();
        }
    }
}
