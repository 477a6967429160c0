/*
 * Tests Mesh parsing and writing directly, without the form, using byte files built with
 * MeshBytes.
 */
using System.IO;
using ELNODOR.Mesh;
using Xunit;
using static MeshConverter.Tests.MeshBytes;

namespace MeshConverter.Tests
{
    public class MeshTests
    {
        [Fact]
        public void A_0B_mesh_without_section_names_round_trips()
        {
            // Parses, writes and parses again. The result reads as version 2 and keeps the section
            // from the extended draw call, and SectionName holds one empty name because the source
            // had no chunk 13.
            Mesh mesh = Mesh.Parse(Mesh.Parse(Build(0x0B, Faces(true, 4))).GetBytes());

            Assert.Equal(2, mesh.Version);
            Assert.Equal(new[] { "" }, mesh.SectionName);
            Assert.Equal(4, mesh.DrawCalls[0].Section);
            Assert.Equal(new short[,] { { 0, 1, 2 } }, mesh.LocalFaceData);
        }

        [Fact]
        public void Only_a_mesh_parsed_from_version_10_leaves_out_the_section_names()
        {
            Mesh mesh0A = Mesh.Parse(Build(0x0A, Faces(false)));
            Mesh mesh0B = Mesh.Parse(Build(0x0B, Faces(true)));

            Assert.False(ChunksOf(mesh0A.GetBytes()).ContainsKey(13));
            Assert.True(ChunksOf(mesh0B.GetBytes()).ContainsKey(13));
        }

        [Fact]
        public void An_element_count_past_the_data_throws()
        {
            // The chunk claims 1000 faces but holds no face bytes.
            Assert.Throws<InvalidDataException>(() => Mesh.Parse(Build(0x0B, Chunk(5, Ints(1000, 0)))));
        }

        [Fact]
        public void Missing_bone_flags_prepend_two_bones_and_shift_the_bone_maps()
        {
            // These static flags are shared; tests in this assembly run one at a time, and finally
            // resets the flags.
            Bone.bMissingTarget_CTRL = Bone.bMissingBip01 = true;
            try
            {
                Mesh mesh = Mesh.Parse(Build(0x0B, OneBone("Bone_Root"), Faces(true)));

                Assert.Equal(new[] { "Target_CTRL", "Bip01", "Bone_Root" }, System.Array.ConvertAll(mesh.Bones, b => b.Name));
                // Bone 0 in the map becomes 2 once the two extra bones are put in front.
                Assert.Equal(new[] { 2 }, mesh.DrawCalls[0].BoneMap);
            }
            finally
            {
                Bone.bMissingTarget_CTRL = Bone.bMissingBip01 = false;
            }
        }
    }
}
