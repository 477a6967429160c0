/*
 * Decodes and encodes a material list: an int32 count, then for each shader a length-prefixed
 * ASCII file name, an int32 parameter count and that many parameters. Each parameter has a
 * length-prefixed name and an int32 type id. The type id picks the subclass and the payload shape:
 * a length-prefixed string, or one, two or three floats. ShaderParameter.Parse reads the shared
 * prefix and then hands the same reader to the subclass, so every read advances one stream in
 * sequence.
 */
using System;
using System.IO;

using System.Linq;

namespace ELNODOR.Mesh
{
    public class Shader
    {
        public Shader(string fileName, ShaderParameter[] parameters)
        {
            this.FileName = fileName;
            this.Parameters = parameters;
        }

        public string FileName { get; set; }
        public ShaderParameter[] Parameters { get; set; }
        public int Type { get; set; }

        /// <summary>
        /// The count is checked at 8 bytes per shader, the smallest a shader can be: an empty
        /// name's length prefix plus a zero parameter count.
        /// </summary>
        public static Shader[] ParseMany(byte[] buffer, int offset = 0)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(buffer, offset, buffer.Length - offset));
            var shaders = new Shader[CheckCount(reader, reader.ReadInt32(), 8)];
            for (int i = 0; i < shaders.Length; ++i)
                shaders[i] = Parse(reader);
            return shaders;
        }

        /// <summary>
        /// Reads from the shared reader, so the stream position runs on to the next shader.
        /// Parameters are checked at the same 8-byte minimum, a name length prefix plus a type id.
        /// </summary>
        private static Shader Parse(BinaryReader reader)
        {
            int length = reader.ReadInt32();
            string fileName = System.Text.Encoding.ASCII.GetString(reader.ReadBytes(length));
            var parameters = new ShaderParameter[CheckCount(reader, reader.ReadInt32(), 8)];
            for (int i = 0; i < parameters.Length; ++i)
                parameters[i] = ShaderParameter.Parse(reader);
            return new Shader(fileName, parameters);
        }

        /// <summary>
        /// The same guard as in the mesh reader: it rejects negative counts and counts whose
        /// minimum size, computed as a long, exceeds the bytes left.
        /// </summary>
        private static int CheckCount(BinaryReader reader, int count, int elementSize)
        {
            if (count < 0 || (long)count * elementSize > reader.BaseStream.Length - reader.BaseStream.Position)
                throw new InvalidDataException("Element count exceeds the available data.");
            return count;
        }

        /// <summary>
        /// Writes the file name as an int32 length and its ASCII bytes, followed by whatever the
        /// parameter array's GetBytes produces.
        /// </summary>
        public byte[] GetBytes()
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);

            byte[] b_FileName = System.Text.Encoding.ASCII.GetBytes(FileName);
            writer.Write(b_FileName.Length);
            writer.Write(b_FileName);
            writer.Write(Parameters.GetBytes());

            return stream.ToArray();
        }
    }

    public abstract class ShaderParameter
    {
        /// <summary>
        /// These ids are written before each parameter's payload. Ids 8, 9 and 10 hold two, three
        /// and one float respectively, so the ids are not in size order.
        /// </summary>
        protected const int StringId = 7;
        protected const int TwoFloatsId = 8;
        protected const int ThreeFloatsId = 9;
        protected const int FloatId = 10;

        public string Name { get; set; }

        /// <summary>
        /// Reads the name and type id that every parameter shares; the subclass then reads only its
        /// payload, which is why the name is assigned here afterwards. An unknown id throws
        /// ArgumentException naming the parameter and type, with the reader left just past the type
        /// id.
        /// </summary>
        internal static ShaderParameter Parse(BinaryReader reader)
        {
            int length = reader.ReadInt32();
            string name = System.Text.Encoding.ASCII.GetString(reader.ReadBytes(length));
            int type = reader.ReadInt32();
            ShaderParameter parameter;
            switch (type)
            {
                case StringId:
                    parameter = ShaderParameters.StringParameter.Parse(reader);
                    break;
                case TwoFloatsId:
                    parameter = ShaderParameters.FloatsParameter.Parse(reader, 2);
                    break;
                case ThreeFloatsId:
                    parameter = ShaderParameters.FloatsParameter.Parse(reader, 3);
                    break;
                case FloatId:
                    parameter = ShaderParameters.FloatsParameter.Parse(reader, 1);
                    break;
                default:
                    throw new ArgumentException("Unknown parameter: " +
                                                name + " (" +
                                                type.ToString(System.Globalization.CultureInfo.InvariantCulture) + ")");
            }
            parameter.Name = name;
            return parameter;
        }

        public abstract byte[] GetBytes();
    }

    namespace ShaderParameters
    {
        public class FloatsParameter : ShaderParameter
        {
            public FloatsParameter(float[] values) => Values = values;

            public float[] Values { get; set; }

            internal static FloatsParameter Parse(BinaryReader reader, int floatCount)
            {
                float[] values = new float[floatCount];
                for (int i = 0; i < values.Length; ++i)
                    values[i] = reader.ReadSingle();
                return new FloatsParameter(values);
            }

            public override byte[] GetBytes()
            {
                MemoryStream stream = new MemoryStream();
                BinaryWriter writer = new BinaryWriter(stream);

                byte[] b_Name = System.Text.Encoding.ASCII.GetBytes(Name);
                writer.Write(b_Name.Length);
                writer.Write(b_Name);

                // Picks the type id from the value count, the reverse of the Parse mapping: 1
                // value gives 10, 2 give 8 and 3 give 9. Any other count throws before a value is
                // written.
                switch (Values.Length)
                {
                    case 1:
                        writer.Write(FloatId);
                        break;
                    case 2:
                        writer.Write(TwoFloatsId);
                        break;
                    case 3:
                        writer.Write(ThreeFloatsId);
                        break;
                    default:
                        throw new InvalidOperationException("Floatsparameter can only have 1, 2 or 3 values!");
                }

                foreach (float value in Values)
                    writer.Write(value);

                return stream.ToArray();
            }
        }

        public class StringParameter : ShaderParameter
        {
            public StringParameter(string value) => Value = value;

            public string Value { get; set; }

            /// <summary>
            /// The payload is an int32 length and that many ASCII bytes; ShaderParameter.Parse has
            /// already read the name.
            /// </summary>
            internal static StringParameter Parse(BinaryReader reader)
            {
                int s_length = reader.ReadInt32();
                return new StringParameter(System.Text.Encoding.ASCII.GetString(reader.ReadBytes(s_length)));
            }

            /// <summary>
            /// Writes the name, type id 7 and the value in the order ShaderParameter.Parse and this
            /// Parse read them.
            /// </summary>
            public override byte[] GetBytes()
            {
                MemoryStream stream = new MemoryStream();
                BinaryWriter writer = new BinaryWriter(stream);

                byte[] b_Name = System.Text.Encoding.ASCII.GetBytes(Name);
                writer.Write(b_Name.Length);
                writer.Write(b_Name);

                writer.Write(StringId);

                byte[] b_Value = System.Text.Encoding.ASCII.GetBytes(Value);
                writer.Write(b_Value.Length);
                writer.Write(b_Value);

                return stream.ToArray();
            }
        }
    }
}
