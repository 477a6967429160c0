/*
 * Reads and writes a chunked binary mesh format: three header bytes, a version byte, then a run of
 * chunks. Each chunk is framed as a 4-byte type id, a 4-byte payload length and the payload. Parse
 * walks the chunks and hands each payload to a matching decoder, either a local helper or an
 * element type's own Parse or ParseMany, then builds a Mesh from whichever chunks appeared.
 * GetBytes does the reverse, writing a chunk for each property it handles through the BytesFrom
 * helpers. A private flag set during Parse carries one fact about the source version over to a
 * later GetBytes on the same instance.
 */
using System;
using System.IO;
using System.Linq;

namespace ELNODOR.Mesh
{
    public class Mesh
    {
        /// <summary>
        /// Parse compares these with the start of the input byte for byte. BinaryWriter writes each
        /// of these ASCII chars as a single byte, so GetBytes emits the same three bytes.
        /// </summary>
        private static readonly char[] Header = { 'M', 'S', 'H' };
        /// <summary>
        /// Set by Parse for a version-10 source, so that this mesh's GetBytes skips the
        /// section-name chunk.
        /// </summary>
        private bool bIsMSH0A = false;
        /// <summary>
        /// These three hold their chunks' raw payloads exactly as read, with no decoding.
        /// </summary>
        public byte[] Portals;
        public byte[] PhysicsMesh;
        public byte[] Contours;

        /// <summary>
        /// Chunk type ids as they appear in each chunk's first four bytes. Parse switches on them
        /// and GetBytes writes them; an id with no case in Parse, such as 1, is read past and
        /// dropped.
        /// </summary>
        private const int MifID = 0;
        private const int PhysicsMeshID = 2;
        private const int MifDataID = 3;
        private const int VertexID = 4;
        private const int FacesID = 5;
        private const int BonesID = 6;
        private const int MaterialsID = 7;
        private const int HitboxID = 8;
        private const int ContourID = 9;
        private const int BoundingBoxID = 10;
        private const int BlendedFacesID = 11;
        private const int PortalsID = 12;
        private const int SectionsNameID = 13;
        private const int PaintableFacesID = 14;

        /// <summary>
        /// Every argument is stored as given, without copying or validation. Parse passes the
        /// decoded chunks here, with null for any chunk that was absent.
        /// </summary>
        public Mesh(byte version = 11, string mif = null, byte[] physicsMesh = null, ParseMifData mifTextData = null,
                    VertexArray vertices = null, short[,] localFaceData = null, DrawCall[] drawCalls = null, Bone[] bones = null,
                    Shader[] shaders = null, Hitbox[] hitboxes = null, byte[] contours = null, float[,] boundingBox = null,
                    short[,] blendedFaces = null, byte[] portals = null, string[] sectionName = null)
        {
            this.Version = version;
            this.MIF = mif;
            this.PhysicsMesh = physicsMesh;
            this.MifTextData = mifTextData;
            this.Vertices = vertices;
            this.LocalFaceData = localFaceData;
            this.DrawCalls = drawCalls;
            this.Bones = bones;
            this.Shaders = shaders;
            this.Hitboxes = hitboxes;
            this.Contours = contours;
            this.BoundingBox = boundingBox;
            this.BlendedFaces = blendedFaces;
            this.Portals = portals;
            this.SectionName = sectionName;
        }

        /// <summary>
        /// After Parse this holds 2 for sources of version 10 or 11, not the byte read from the
        /// file, and GetBytes writes it back as the version byte.
        /// </summary>
        public byte Version { get; set; }
        public string MIF { get; set; }

        public ParseMifData MifTextData { get; set; }
        public VertexArray Vertices { get; set; }
        public short[,] LocalFaceData { get; set; }
        public DrawCall[] DrawCalls { get; set; }
        public Bone[] Bones { get; set; }
        public Shader[] Shaders { get; set; }
        public Hitbox[] Hitboxes { get; set; }
        public float[,] BoundingBox { get; set; }
        public short[,] BlendedFaces { get; set; }
        public string[] SectionName { get; set; }

        /// <summary>
        /// Decodes a whole mesh starting at offset. Chunks may come in any order, a repeated id
        /// overwrites the earlier result, and unknown ids are consumed and ignored.
        /// </summary>
        public static Mesh Parse(byte[] buffer, int offset = 0, int length = -1)
        {
            for (int i = 0; i < Header.Length; i++)
            {
                // Comparing a byte with a char promotes both to int, so this checks the raw byte
                // against 'M', 'S' and 'H'; a buffer shorter than offset + 3 throws
                // IndexOutOfRangeException instead.
                if (buffer[offset + i] != Header[i])
                    throw new ArgumentException("File-header doesn't match!");
            }
            offset += Header.Length;

            byte version = buffer[offset];
            offset += 1;
            // This runs after offset has moved past the four header and version bytes. So the
            // default length covers exactly the bytes after the version byte, and an explicit
            // length counts only the chunk area.
            if (length < 0)
                length = buffer.Length - offset;

            string mif = null;
            byte[] physicsMesh = null;
            ParseMifData mifTextData = null;
            VertexArray vertices = null;
            short[,] faceData = null;
            DrawCall[] drawCalls = null;
            Bone[] skeleton = null;
            Shader[] materials = null;
            Hitbox[] hitboxes = null;
            byte[] contours = null;
            float[,] boundingBox = null;
            short[,] blendedFaces = null;
            byte[] portals = null;
            string[] sectionName = null;

            // The stream is a view over the caller's buffer slice; ReadBytes copies each chunk
            // payload out before it is decoded.
            MemoryStream stream = new MemoryStream(buffer, offset, length);
            BinaryReader reader = new BinaryReader(stream);
            // The loop continues while at least two unread bytes remain, so a single stray final
            // byte ends it quietly.
            while (stream.Position < stream.Length - 1)
            {
                int chunk = reader.ReadInt32();
                int chunkLength = reader.ReadInt32();
                // ReadBytes returns a shorter array if the stream ends early, so a truncated last
                // chunk reaches its decoder with fewer bytes than chunkLength claims.
                byte[] chunkBuffer = reader.ReadBytes(chunkLength);

                switch (chunk)
                {
                    case MifID:
                        mif = ParseMIF(chunkBuffer);
                        break;
                    case PhysicsMeshID:
                        physicsMesh = chunkBuffer;
                        break;
                    case MifDataID:
                        mifTextData = ParseMifData.Parse(chunkBuffer);
                        break;
                    case VertexID:
                        vertices = VertexArray.Parse(chunkBuffer);
                        break;
                    case FacesID:
                        // Versions 2 and 11 read draw calls in the extended layout.
                        ParseFacesDrawCalls(chunkBuffer, out faceData, out drawCalls, 0, version == 2 || version == 0x0B);
                        break;
                    case BonesID:
                        skeleton = Bone.ParseMany(chunkBuffer);
                        break;
                    case MaterialsID:
                        materials = Shader.ParseMany(chunkBuffer);
                        break;
                    case HitboxID:
                        hitboxes = Hitbox.ParseMany(chunkBuffer);
                        break;
                    case ContourID:
                        contours = chunkBuffer;
                        break;
                    case BoundingBoxID:
                        boundingBox = ParseBoundingBox(chunkBuffer);
                        break;
                    case BlendedFacesID:
                        blendedFaces = ParseBlendedFaces(chunkBuffer);
                        break;
                    case PortalsID:
                        portals = chunkBuffer;
                        break;
                    case SectionsNameID:
                        sectionName = ParseSectionsNames(chunkBuffer);
                        break;
                    // The paintable-faces payload is read and discarded; nothing keeps it.
                    case PaintableFacesID:
                        break;
                }
            }

            // Normalisation runs only after every chunk is read, so the faces case above still
            // sees the raw version byte. Version 11 picks the extended draw-call layout and
            // version 10 the basic one, and both end up stored as 2.
            bool isMSH0A = version == 0x0A;
            if (version == 0x0A || version == 0x0B)
                version = 2;

            // The object initializer is the only place the private flag becomes true, and it runs
            // after the constructor.
            return new Mesh(version, mif, physicsMesh, mifTextData, vertices, faceData, drawCalls, skeleton, materials,
                            hitboxes, contours, boundingBox, blendedFaces, portals, sectionName) { bIsMSH0A = isMSH0A };
        }

        /// <summary>
        /// The payload is an int32 count followed by count triples of int16. CheckCount requires 6
        /// bytes per triple before allocating, so a count of 4 needs 24 bytes after the count.
        /// </summary>
        private static short[,] ParseBlendedFaces(byte[] buffer, int offset = 0)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(buffer));
            reader.BaseStream.Position = offset;
            int facesCount = CheckCount(reader, reader.ReadInt32(), 6);
            short[,] blendedFaces = new short[facesCount, 3];
            for (int i = 0; i < facesCount; ++i)
            {
                blendedFaces[i, 0] = reader.ReadInt16();
                blendedFaces[i, 1] = reader.ReadInt16();
                blendedFaces[i, 2] = reader.ReadInt16();
            }
            return blendedFaces;
        }

        /// <summary>
        /// The payload is an int32 count followed by count length-prefixed ASCII names. The check
        /// uses 4 bytes per name, the size of the length prefix alone, because an empty name takes
        /// just that; a 12-byte payload therefore allows a count of at most 2.
        /// </summary>
        private static string[] ParseSectionsNames(byte[] buffer, int offset = 0)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(buffer));
            reader.BaseStream.Position = offset;
            int count = CheckCount(reader, reader.ReadInt32(), 4);
            string[] sectionNames = new string[count];

            for (int i = 0; i < count; ++i)
            {
                int sectionLength = reader.ReadInt32();
                sectionNames[i] = System.Text.Encoding.ASCII.GetString(reader.ReadBytes(sectionLength));
            }

            return sectionNames;
        }

        /// <summary>
        /// Reads six floats with the column as the outer loop, so floats 0 to 2 fill [0..2, 0] and
        /// floats 3 to 5 fill [0..2, 1]. BytesFromExtents walks the same order, so a read-write
        /// round trip keeps the layout.
        /// </summary>
        private static float[,] ParseBoundingBox(byte[] buffer, int offset = 0)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(buffer, offset, buffer.Length - offset));
            float[,] boundingBox = new float[3, 2];
            for (int i = 0; i < 2; ++i)
            {
                for (int j = 0; j < 3; ++j)
                {
                    boundingBox[j, i] = reader.ReadSingle();
                }
            }
            return boundingBox;
        }

        /// <summary>
        /// The payload is an int32 triangle count, an int32 draw-call count, the triangle triples
        /// of int16, then the draw-call bytes. Only the triangle count is checked against the data;
        /// the draw-call count and the layout flag go straight to DrawCall.ParseMany.
        /// </summary>
        private static void ParseFacesDrawCalls(byte[] buffer, 
                                                out short[,] localFaceData,
                                                out DrawCall[] drawCalls,
                                                int offset = 0,
                                                bool bExtended = false)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(buffer, offset, buffer.Length - offset));
            int trianglesCount = reader.ReadInt32();
            int drawCallsCount = reader.ReadInt32();
            CheckCount(reader, trianglesCount, 6);

            int baseOffset = offset + 8;

            localFaceData = new short[trianglesCount, 3];
            for (int i = 0; i < trianglesCount; ++i)
            {
                localFaceData[i, 0] = reader.ReadInt16();
                localFaceData[i, 1] = reader.ReadInt16();
                localFaceData[i, 2] = reader.ReadInt16();
            }

            // The draw-call region starts after the 8-byte header and 6 bytes per triangle. For
            // example, 10 triangles put it at byte 68, and every byte from there to the end of
            // buffer goes to the draw-call decoder.
            int drawCallsOffset = baseOffset + 6 * trianglesCount;
            byte[] drawCallsData = reader.ReadBytes(buffer.Length - drawCallsOffset);
            drawCalls = DrawCall.ParseMany(drawCallsData, drawCallsCount, bExtended);
        }

        /// <summary>
        /// Throws InvalidDataException when count is negative or count * elementSize exceeds the
        /// bytes left after the reader's position. The product is computed as a long so that a
        /// large count cannot wrap to a small or negative int and pass.
        /// </summary>
        private static int CheckCount(BinaryReader reader, int count, int elementSize)
        {
            if (count < 0 || (long)count * elementSize > reader.BaseStream.Length - reader.BaseStream.Position)
                throw new InvalidDataException("Element count exceeds the available data.");
            return count;
        }

        /// <summary>
        /// The payload is an int32 byte length followed by that many ASCII bytes, the same layout
        /// GetBytes writes inside its MIF chunk.
        /// </summary>
        private static string ParseMIF(byte[] buffer, int offset = 0)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(buffer, offset, buffer.Length - offset));
            int length = reader.ReadInt32();
            return System.Text.Encoding.ASCII.GetString(reader.ReadBytes(length));
        }

        /// <summary>
        /// Chunks are written in this order: section names, bounding box, MIF, MIF text data,
        /// vertices, faces, bones, hitboxes, shaders, blended faces. Each is framed as id, payload
        /// length and payload, as Parse reads them. A null property produces no chunk, except
        /// section names, which fall back to a placeholder.
        /// </summary>
        public byte[] GetBytes()
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);

                writer.Write(Header);
                writer.Write(this.Version);
                // Version-10 sources skip this chunk entirely. The else below belongs to the inner
                // if, so the placeholder is written only for meshes without that flag.
                if (!bIsMSH0A)
                    if (SectionName != null)
                    {
                        writer.Write(SectionsNameID);
                        byte[] b_SectionNames = BytesFromStrings();
                        writer.Write(b_SectionNames.Length);
                        writer.Write(b_SectionNames);
                    }
                    else
                    {
                        writer.Write(SectionsNameID);
                        // With no names, a placeholder chunk of length 8 is written: one section
                        // whose name is empty.
                        writer.Write(8);
                        writer.Write(1);
                        writer.Write(0);
                    }

                if (BoundingBox != null)
                {
                    writer.Write(BoundingBoxID);
                    byte[] b_BoundingBox = BytesFromExtents();
                    writer.Write(b_BoundingBox.Length);
                    writer.Write(b_BoundingBox);
                }

                if (MIF != null)
                {
                    writer.Write(MifID);
                    byte[] b_MIF = System.Text.Encoding.ASCII.GetBytes(MIF);
                    // The chunk length counts the 4-byte string length prefix plus the string
                    // bytes. For "abc" this gives a chunk length of 7 followed by an inner length
                    // of 3, which matches ParseMIF.
                    writer.Write(b_MIF.Length + 4);
                    writer.Write(b_MIF.Length);
                    writer.Write(b_MIF);
                }

                if (MifTextData != null)
                {
                    writer.Write(MifDataID);
                    byte[] b_MifData = MifTextData.GetBytes();
                    writer.Write(b_MifData.Length);
                    writer.Write(b_MifData);
                }

                if (Vertices != null)
                {
                    writer.Write(VertexID);
                    byte[] b_Vertices = Vertices.GetBytes();
                    writer.Write(b_Vertices.Length);
                    writer.Write(b_Vertices);
                }

                // The chunk is written if either part exists; the helper writes zero for a missing
                // triangle count.
                if (LocalFaceData != null || DrawCalls != null)
                {
                    writer.Write(FacesID);
                    byte[] b_Faces = BytesFromTrianglesAndDrawCalls();
                    writer.Write(b_Faces.Length);
                    writer.Write(b_Faces);
                }

                if (Bones != null)
                {
                    writer.Write(BonesID);
                    byte[] b_Bones = Bones.GetBytes();
                    writer.Write(b_Bones.Length);
                    writer.Write(b_Bones);
                }

                if (Hitboxes != null)
                {
                    writer.Write(HitboxID);
                    byte[] b_Hitboxes = Hitboxes.GetBytes();
                    writer.Write(b_Hitboxes.Length);
                    writer.Write(b_Hitboxes);
                }

                if (Shaders != null)
                {
                    writer.Write(MaterialsID);
                    byte[] b_Shaders = Shaders.GetBytes();
                    writer.Write(b_Shaders.Length);
                    writer.Write(b_Shaders);
                }

                if (BlendedFaces != null)
                {
                    writer.Write(BlendedFacesID);
                    byte[] b_BlendedFaces = BytesFromShorts();
                    writer.Write(b_BlendedFaces.Length);
                    writer.Write(b_BlendedFaces);
                }

            return stream.ToArray();
        }

        /// <summary>
        /// Emits six floats, 24 bytes in all, in the same column-first order ParseBoundingBox reads
        /// them.
        /// </summary>
        private byte[] BytesFromExtents()
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);

            for (int i = 0; i < 2; ++i)
            {
                for (int j = 0; j < 3; ++j)
                {
                    writer.Write(BoundingBox[j, i]);
                }
            }

            return stream.ToArray();
        }

        /// <summary>
        /// Builds the section-name payload: the count, then each name as an int32 byte length and
        /// its ASCII bytes, the layout ParseSectionsNames reads.
        /// </summary>
        private byte[] BytesFromStrings()
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);

            writer.Write(SectionName.Length);
            foreach (byte[] b_Section in SectionName.Select(s => System.Text.Encoding.ASCII.GetBytes(s)))
            {
                writer.Write(b_Section.Length);
                writer.Write(b_Section);
            }

            return stream.ToArray();
        }

        /// <summary>
        /// Builds the faces payload in the layout ParseFacesDrawCalls reads: both counts first,
        /// then the triangle triples, then the draw-call bytes.
        /// </summary>
        private byte[] BytesFromTrianglesAndDrawCalls()
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);

            int trianglesCount = LocalFaceData == null ? 0 : LocalFaceData.GetLength(0);
            int drawCallsCount = DrawCalls == null ? 0 : DrawCalls.Length;

            writer.Write(trianglesCount);
            writer.Write(drawCallsCount);

            if (LocalFaceData != null)
            {
                for (int i = 0; i < trianglesCount; ++i)
                {
                    writer.Write(LocalFaceData[i, 0]);
                    writer.Write(LocalFaceData[i, 1]);
                    writer.Write(LocalFaceData[i, 2]);
                }
            }

            writer.Write(DrawCalls.GetBytes());

            return stream.ToArray();
        }

        /// <summary>
        /// Writes the row count, then every short. A foreach over a rectangular array visits
        /// elements in row-major order ([0,0], [0,1], [0,2], [1,0] and so on), which matches the
        /// triple order ParseBlendedFaces reads.
        /// </summary>
        private byte[] BytesFromShorts()
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);

            writer.Write(this.BlendedFaces.GetLength(0));

            foreach (short index in this.BlendedFaces)
            {
                writer.Write(index);
            }

            return stream.ToArray();
        }
    }
}
