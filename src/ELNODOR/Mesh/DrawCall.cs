/*
 * Reads and writes draw-call records: material index, first face, face count, an optional section
 * and bounding box, and a bone map prefixed with its length. In the extended layout an Int32
 * section and six box floats follow the face count. In the short layout they are not read, so the
 * section is 0 and every box value is 1. GetBytes always writes the extended layout. Parse adds 2
 * to the bone-map indices when Bone's static missing-bone flags are set, so the flags must be set
 * the same way as for Bone.ParseMany before parsing.
 */
using System.IO;

namespace ELNODOR.Mesh
{
    public class DrawCall
    {
        /// <summary>
        /// The default new GAME.ABBox() is allowed only because ABBox is a value type, so it is a
        /// zeroed box. The box passed in is copied into the property.
        /// </summary>
        public DrawCall(int material, int firstFace, int numFaces, int[] boneMap, int section, GAME.ABBox boundingBox = new GAME.ABBox())
        {
            Material = material;
            FirstFace = firstFace;
            NumFaces = numFaces;
            BoneMap = boneMap;
            BoundingBox = boundingBox;
            Section = section;
        }

        public int Material { get; set; }
        public int FirstFace { get; set; }
        public int NumFaces { get; set; }
        public int Section { get; set; }
        /// <summary>
        /// This property has no access modifier, so it is private and only this class reads it.
        /// </summary>
        GAME.ABBox BoundingBox { get; set; }
        public int[] BoneMap { get; set; }

        /// <summary>
        /// Returns if the parent mesh is meant to be version 0x0B
        /// </summary>
        public bool bVersion0B { get { return Section != 0; } }

        /// <summary>
        /// Parses a series of draw calls from a byte array.
        /// </summary>
        /// <param name="buffer">The byte array.</param>
        /// <param name="numDrawCalls">The number of draw calls to parse.</param>
        /// <param name="offset">The offset. Defaults to 0.</param>
        /// <returns>An array of draw calls.</returns>
        internal static DrawCall[] ParseMany(byte[] buffer, int numDrawCalls, bool bExtended = false, int offset = 0)
        {
            // The caller passes numDrawCalls because a draw-call block carries no count of its
            // own. Reading starts at offset and runs until all records are read.
            var memStream = new MemoryStream(buffer, offset, buffer.Length - offset);
            var reader = new BinaryReader(memStream);
            var drawCalls = new DrawCall[numDrawCalls];
            for (var i = 0; i < drawCalls.Length; i++)
            {
                drawCalls[i] = Parse(reader, bExtended);
            }
            return drawCalls;
        }

        /// <summary>
        /// Parses a draw call from a binary reader.
        /// </summary>
        /// <param name="reader">The binary reader.</param>
        /// <returns>A Draw Call.</returns>
        static DrawCall Parse(BinaryReader reader, bool bExtended = false)
        {
            var material = reader.ReadInt32();
            var firstFace = reader.ReadInt32();
            var numFaces = reader.ReadInt32();
            var boundingBox = new GAME.ABBox();
            // The section must be read before the six box floats to match the extended layout.
            var section = bExtended ? reader.ReadInt32() : 0;
            boundingBox.origin.x = bExtended ? reader.ReadSingle() : 1;
            boundingBox.origin.y = bExtended ? reader.ReadSingle() : 1;
            boundingBox.origin.z = bExtended ? reader.ReadSingle() : 1;
            boundingBox.extents.x = bExtended ? reader.ReadSingle() : 1;
            boundingBox.extents.y = bExtended ? reader.ReadSingle() : 1;
            boundingBox.extents.z = bExtended ? reader.ReadSingle() : 1;
            // A negative bone-map size throws OverflowException when the array is allocated.
            var bonemapSize = reader.ReadInt32();
            var boneMap = new int[bonemapSize];

            for (var i = 0; i < bonemapSize; i++)
            {
                // The flag pairs match those in Bone.ParseMany. When either pair is set, a stored
                // index of 0 becomes 2, pointing at the first file bone that follows the two
                // inserted root bones.
                if((Bone.bMissingMoveAXIS && Bone.bMissingBoneCameraTarget) || (Bone.bMissingTarget_CTRL && Bone.bMissingBip01))
                    boneMap[i] = reader.ReadInt32() + 2;
                else
                    boneMap[i] = reader.ReadInt32();
            }
                
            
            

            return new DrawCall(material, firstFace, numFaces, boneMap, section, boundingBox);
        }

        /// <summary>
        /// Returns the bytes for this draw call.
        /// </summary>
        /// <returns></returns>
        public byte[] GetBytes()
        {
            var memStream = new MemoryStream();
            var writer = new BinaryWriter(memStream);
            writer.Write(Material);
            writer.Write(FirstFace);
            writer.Write(NumFaces);
            // Whether Section is zero or not, the value written equals Section, so every record
            // comes out in the extended layout and must be read back with bExtended true.
            writer.Write(bVersion0B ? Section : 0);
            // A draw call read in the short layout writes its default box of six 1s.
            writer.Write(BoundingBox.origin.x);
            writer.Write(BoundingBox.origin.y);
            writer.Write(BoundingBox.origin.z);
            writer.Write(BoundingBox.extents.x);
            writer.Write(BoundingBox.extents.y);
            writer.Write(BoundingBox.extents.z);
            // The bone map is written as stored, so any +2 shift made in Parse stays in the
            // output.
            writer.Write(BoneMap.Length);
            foreach (var i in BoneMap)
                writer.Write(i);
            return memStream.ToArray();
        }
    }
}
