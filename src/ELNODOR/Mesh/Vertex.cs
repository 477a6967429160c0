/*
 * Decodes and encodes vertex data whose layout is described by a list of element ids. A
 * VertexArray payload starts with three int32 values: the element count, bytes per vertex and
 * vertex count. The element ids follow, then one fixed-size block per vertex. Vertex.Parse decodes
 * each block by walking the id list in order and reading each element straight after the previous
 * one, so the list order is also the byte order. CalculateBinaryLength gives the block size the
 * ids imply, and VertexArray.GetBytes writes that size into the header.
 */
using System;
using System.IO;
using System.Linq;

namespace ELNODOR.Mesh
{
    public class Vertex
    {
        /// <summary>
        /// Element ids used in the layout list. The numbering jumps from 6 to 14, and any id
        /// outside this set makes each of the three static and instance methods below throw
        /// ArgumentException.
        /// </summary>
        public const int PositionId = 0;
        public const int NormalId = 1;
        public const int TangentId = 2;
        public const int BitangentId = 3;
        public const int UVId = 4;
        public const int WeightsId = 5;
        public const int BonesId = 6;
        public const int BytesId = 14;

        public float[] Position { get; set; }
        public float[] Normal { get; set; }
        public float[] Tangent { get; set; }
        public float[] Bitangent { get; set; }
        public float[] UV { get; set; }
        public float[] Weights { get; set; }
        public byte[] Bones { get; set; }
        public byte[] Bytes { get; set; }

        /// <summary>
        /// Sums the byte size of each listed element. The three-float elements are 12 bytes each,
        /// UV is 8, weights are 16, and the two 4-byte arrays are 4 each. For ids {0, 1, 4} the
        /// result is 12 + 12 + 8 = 32, and a repeated id is counted each time.
        /// </summary>
        public static int CalculateBinaryLength(int[] chunks)
        {
            int length = 0;
            foreach (int chunk in chunks)
            {
                switch (chunk)
                {
                    case PositionId:
                        length += 12;
                        break;
                    case NormalId:
                        length += 12;
                        break;
                    case TangentId:
                        length += 12;
                        break;
                    case BitangentId:
                        length += 12;
                        break;
                    case UVId:
                        length += 8;
                        break;
                    case WeightsId:
                        length += 16;
                        break;
                    case BonesId:
                        length += 4;
                        break;
                    case BytesId:
                        length += 4;
                        break;
                    default:
                        throw new ArgumentException("Unknown chunk id: " + chunk);
                }
            }
            return length;
        }

        /// <summary>
        /// Reads elements back to back in the order given by chunks, starting at offset; a repeated
        /// id reads again and replaces the earlier array. Running out of bytes during a float read
        /// throws EndOfStreamException, while the two byte arrays simply come back shorter.
        /// </summary>
        public static Vertex Parse(byte[] buffer, int[] chunks, int offset = 0)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(buffer, offset, buffer.Length - offset));

            Vertex vertex = new Vertex();

            foreach (int chunk in chunks)
            {
                switch (chunk)
                {
                    case PositionId:
                        vertex.Position = new float[3];
                        for (int i = 0; i < 3; ++i)
                        {
                            vertex.Position[i] = reader.ReadSingle();
                        }
                        break;
                    case NormalId:
                        vertex.Normal = new float[3];
                        for (int i = 0; i < 3; ++i)
                        {
                            vertex.Normal[i] = reader.ReadSingle();
                        }
                        break;
                    case TangentId:
                        vertex.Tangent = new float[3];
                        for (int i = 0; i < 3; ++i)
                        {
                            vertex.Tangent[i] = reader.ReadSingle();
                        }
                        break;
                    case BitangentId:
                        vertex.Bitangent = new float[3];
                        for (int i = 0; i < 3; ++i)
                        {
                            vertex.Bitangent[i] = reader.ReadSingle();
                        }
                        break;
                    case UVId:
                        vertex.UV = new float[2];
                        for (int i = 0; i < 2; ++i)
                        {
                            vertex.UV[i] = reader.ReadSingle();
                        }
                        break;
                    case WeightsId:
                        vertex.Weights = new float[4];
                        for (int i = 0; i < 4; ++i)
                        {
                            vertex.Weights[i] = reader.ReadSingle();
                        }
                        break;
                    case BonesId:
                        vertex.Bones = reader.ReadBytes(4);
                        break;
                    case BytesId:
                        vertex.Bytes = reader.ReadBytes(4);
                        break;
                    default:
                        throw new ArgumentException("Unknown chunk id: " + chunk);
                }
            }

            return vertex;
        }

        /// <summary>
        /// Writes elements in chunks order with no padding, so the output length equals
        /// CalculateBinaryLength(chunks). Every listed element must be set with at least its fixed
        /// number of values, otherwise the index access throws.
        /// </summary>
        public byte[] GetBytes(int[] chunks)
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);

            foreach (int chunk in chunks)
            {
                switch (chunk)
                {
                    case PositionId:
                        for (int i = 0; i < 3; ++i)
                        {
                            writer.Write(Position[i]);
                        }
                        break;
                    case NormalId:
                        for (int i = 0; i < 3; ++i)
                        {
                            writer.Write(Normal[i]);
                        }
                        break;
                    case TangentId:
                        for (int i = 0; i < 3; ++i)
                        {
                            writer.Write(Tangent[i]);
                        }
                        break;
                    case BitangentId:
                        for (int i = 0; i < 3; ++i)
                        {
                            writer.Write(Bitangent[i]);
                        }
                        break;
                    case UVId:
                        for (int i = 0; i < 2; ++i)
                        {
                            writer.Write(UV[i]);
                        }
                        break;
                    case WeightsId:
                        for (int i = 0; i < 4; ++i)
                        {
                            writer.Write(Weights[i]);
                        }
                        break;
                    case BonesId:
                        for (int i = 0; i < 4; ++i)
                        {
                            writer.Write(Bones[i]);
                        }
                        break;
                    case BytesId:
                        for (int i = 0; i < 4; ++i)
                        {
                            writer.Write(Bytes[i]);
                        }
                        break;
                    default:
                        throw new ArgumentException("Unknown chunk id: " + chunk);
                }
            }

            return stream.ToArray();
        }
    }

    /// <summary>
    /// Holds the vertices together with the one element-id list that describes all of them. The
    /// indexer, Vertices and enumeration all go through the same backing array.
    /// </summary>
    public class VertexArray : System.Collections.Generic.IEnumerable<Vertex>
    {
        private Vertex[] _vertices;

        public VertexArray(Vertex[] vertices, int[] chunks)
        {
            Vertices = vertices;
            Chunks = chunks;
        }

        public int Length => Vertices.Length;

        public Vertex this[int index]
        {
            get { return _vertices[index]; }
            set { _vertices[index] = value; }
        }

        public Vertex[] Vertices
        {
            get => this._vertices;
            set => this._vertices = value;
        }

        /// <summary>
        /// This one layout applies to every vertex. GetBytes passes it to each Vertex, so replacing
        /// it changes how all of them are written.
        /// </summary>
        public int[] Chunks { get; set; }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => this.Vertices.GetEnumerator();
        System.Collections.Generic.IEnumerator<Vertex> System.Collections.Generic.IEnumerable<Vertex>.GetEnumerator() => ((System.Collections.Generic.IEnumerable<Vertex>)this.Vertices).GetEnumerator();

        /// <summary>
        /// The stride written here is recomputed from Chunks rather than kept from Parse. A source
        /// whose per-vertex blocks were larger than their elements is therefore written back with
        /// the smaller size.
        /// </summary>
        public byte[] GetBytes()
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);

            writer.Write(Chunks.Length);
            writer.Write(Vertex.CalculateBinaryLength(Chunks));
            writer.Write(Vertices.Length);
            foreach (int chunk in Chunks)
                writer.Write(chunk);
            writer.Write(_vertices.SelectMany(x => x.GetBytes(Chunks)).ToArray());

            return stream.ToArray();
        }

        /// <summary>
        /// The vertex block size comes from the file's stride, not from the ids. Each block is
        /// sliced out with ReadBytes and decoded on its own, so bytes beyond the listed elements
        /// are skipped; a stride of 36 with ids {0, 1, 4} decodes 32 bytes and ignores 4.
        /// </summary>
        public static VertexArray Parse(byte[] buffer, int offset = 0)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(buffer, offset, buffer.Length - offset));

            int vertexTypesLength = reader.ReadInt32();
            int vertexElementsLength = reader.ReadInt32();
            int vertexCount = reader.ReadInt32();

            // The id list is checked at 4 bytes per id before it is allocated.
            CheckCount(reader, vertexTypesLength, 4);
            int[] vertexTypes = new int[vertexTypesLength];
            for (int i = 0; i < vertexTypes.Length; ++i)
            {
                vertexTypes[i] = reader.ReadInt32();
            }

            // A stride of zero would let any count pass the size check, so at least one byte per
            // vertex is assumed.
            CheckCount(reader, vertexCount, Math.Max(1, vertexElementsLength));
            Vertex[] vertices = new Vertex[vertexCount];

            for (int i = 0; i < vertices.Length; ++i)
            {
                byte[] bVertex = reader.ReadBytes(vertexElementsLength);
                vertices[i] = Vertex.Parse(bVertex, vertexTypes);
            }

            return new VertexArray(vertices, vertexTypes);
        }

        /// <summary>
        /// The same guard as in Mesh and Shader: it rejects negative counts and sizes, computed as
        /// a long, that exceed the remaining bytes.
        /// </summary>
        private static int CheckCount(BinaryReader reader, int count, int elementSize)
        {
            if (count < 0 || (long)count * elementSize > reader.BaseStream.Length - reader.BaseStream.Position)
                throw new InvalidDataException("Element count exceeds the available data.");
            return count;
        }
    }
}
