/*
 * Turns arrays of mesh records into byte blocks by joining each element's own GetBytes output. For
 * hitboxes, bones, shaders and shader parameters the block starts with the element count as a
 * little-endian Int32. Bone.ParseMany and Hitbox.ParseMany read the same count before their
 * records. Draw calls get no count prefix, so whoever writes them has to store their number
 * somewhere else.
 */
using System.IO;
using System.Linq;

namespace ELNODOR.Mesh
{
    static class ArrayExtensions
    {
        public static byte[] GetBytes(this Hitbox[] hitboxes)
        {
            var memStream = new MemoryStream();
            var writer = new BinaryWriter(memStream);
            writer.Write(hitboxes.Length);
            writer.Write(hitboxes.SelectMany(x => x.GetBytes()).ToArray());
            return memStream.ToArray();
        }

        public static byte[] GetBytes(this Bone[] bones)
        {
            var memStream = new MemoryStream();
            var writer = new BinaryWriter(memStream);
            writer.Write(bones.Length);
            writer.Write(bones.SelectMany(x => x.GetBytes()).ToArray());
            return memStream.ToArray();
        }

        public static byte[] GetBytes(this Shader[] shaders)
        {
            var memStream = new MemoryStream();
            var writer = new BinaryWriter(memStream);
            writer.Write(shaders.Length);
            writer.Write(shaders.SelectMany(x => x.GetBytes()).ToArray());
            return memStream.ToArray();
        }

        public static byte[] GetBytes(this DrawCall[] drawCalls)
        {
            // No count prefix here, unlike the other overloads; DrawCall.ParseMany takes the
            // number of draw calls as a parameter instead of reading it.
            return drawCalls.SelectMany(x => x.GetBytes()).ToArray();
        }

        public static byte[] GetBytes(this ShaderParameter[] shaderParameters)
        {
            var memStream = new MemoryStream();
            var writer = new BinaryWriter(memStream);
            writer.Write(shaderParameters.Length);
            writer.Write(shaderParameters.SelectMany(x => x.GetBytes()).ToArray());
            return memStream.ToArray();
        }
    }
}
