/*
 * Tests that drive the program's main form through Ui. Each test writes mesh files, built with
 * MeshBytes, into its own temporary folder, clicks the form's buttons and checks two things: the
 * message box lines that Click returns, and the bytes left on disk afterwards. xUnit makes a new
 * instance for each test, so every test gets a fresh folder from the field initializer, and
 * Dispose deletes that folder with everything in it.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;
using static MeshConverter.Tests.MeshBytes;

namespace MeshConverter.Tests
{
    public class FormTests : IDisposable
    {
        readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        string Write(string name, byte[] bytes)
        {
            string path = Path.Combine(dir, name);
            // Creates any missing parent folders, so nested names such as "top/one/two/b.msh" can
            // be written.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, bytes);
            return path;
        }

        /// <summary>
        /// A version 0x0A mesh with "mif text" in chunk 3 and the short draw call layout, which has
        /// no section and no box.
        /// </summary>
        static byte[] Mesh0A()
        {
            return Build(0x0A, MifData("mif text"), Faces(false));
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void Start_shows_the_window_with_its_icon_and_three_tabs()
        {
            using (var ui = new Ui())
            {
                Assert.Equal("Mesh Converter", ui.Form.Text);
                Assert.NotNull(ui.Form.Icon);
                Assert.Equal(new[] { "Single File", "Folder", "mifData" },
                             ui.Get<TabControl>("tabControl1").TabPages.Cast<TabPage>().Select(p => p.Text));
            }
        }

        [Fact]
        public void Load_shows_the_mif_text_and_enables_convert_only_for_0A_and_0B()
        {
            string v2 = Write("v2.msh", Build(2, Faces(true)));
            string a = Write("a.msh", Mesh0A());
            using (var ui = new Ui())
            {
                // An empty list means no message box opened; a version 2 mesh loads silently but
                // cannot be converted.
                Assert.Empty(ui.Click("cmdLoadSingle", v2));
                Assert.False(ui.Get<Button>("cmdConvertSingle").Enabled);

                ui.Click("cmdLoadSingle", a);
                Assert.Equal(a, ui.Get<TextBox>("txtPathSingle").Text);
                Assert.Equal("mif text", ui.Get<TextBox>("tbMIF").Text);
                Assert.True(ui.Get<Button>("cmdConvertSingle").Enabled);
            }
        }

        [Fact]
        public void Convert_rewrites_a_0A_mesh_as_version_2()
        {
            string a = Write("a.msh", Mesh0A());
            using (var ui = new Ui())
            {
                // Setting the path box directly skips the file dialog, so Click is given no dialog
                // path.
                ui.Get<TextBox>("txtPathSingle").Text = a;
                Assert.Equal(new[] { "Information: Successfully converted mesh: " + a }, ui.Click("cmdConvertSingle"));
            }
            byte[] file = File.ReadAllBytes(a);
            // Byte 3 is the version byte that follows "MSH".
            Assert.Equal(2, file[3]);
            var chunks = ChunksOf(file);
            // Chunk 13 holds section names and is not written for a mesh that came from version
            // 0x0A.
            Assert.False(chunks.ContainsKey(13));
            Assert.Equal("mif text", Encoding.ASCII.GetString(chunks[3]));
            // 8 count bytes, one triangle, then material, first face, face count, section 0, the
            // default box of six 1.0 floats and a bone map holding bone 0.
            byte[] one = BitConverter.GetBytes(1f);
            byte[] drawCall = Ints(3, 0, 1, 0).Concat(Enumerable.Repeat(one, 6).SelectMany(b => b)).Concat(Ints(1, 0)).ToArray();
            Assert.Equal(drawCall, chunks[5].Skip(14).ToArray());
        }

        [Fact]
        public void Convert_reports_errors_and_leaves_the_file_alone()
        {
            byte[] wrong = Build(7, Faces(false));
            // Mesh0A is 62 bytes: the 4-byte header, chunk 3 with 16 bytes and chunk 5 with 42.
            // Cutting it at 40 leaves chunk 5's header at bytes 20 to 27, which claims 34 payload
            // bytes, but only 12 remain.
            byte[] cut = Mesh0A().Take(40).ToArray();
            string wrongPath = Write("wrong.msh", wrong);
            string cutPath = Write("cut.msh", cut);
            // A well-formed mesh, but its ".txt" extension makes the form reject it.
            string text = Write("a.txt", Mesh0A());
            string tiny = Write("tiny.msh", Encoding.ASCII.GetBytes("MSH"));
            using (var ui = new Ui())
            {
                var path = ui.Get<TextBox>("txtPathSingle");
                path.Text = wrongPath;
                Assert.StartsWith("Error: Wrong header version.", ui.Click("cmdConvertSingle").Single());
                path.Text = cutPath;
                Assert.StartsWith("Error: Something went wrong while parsing", ui.Click("cmdConvertSingle").Single());
                path.Text = text;
                Assert.Equal(new[] { "Error: File is not a mesh." }, ui.Click("cmdConvertSingle"));
                path.Text = tiny;
                // A file holding only "MSH" produces no message at all.
                Assert.Empty(ui.Click("cmdConvertSingle"));
            }
            // Neither failed conversion changed the file on disk.
            Assert.Equal(wrong, File.ReadAllBytes(wrongPath));
            Assert.Equal(cut, File.ReadAllBytes(cutPath));
        }

        [Fact]
        public void Save_writes_the_mif_text_and_names_a_new_mif_from_the_path()
        {
            string b = Write("b.msh", Build(0x0B, Faces(true, 1)));
            using (var ui = new Ui())
            {
                ui.Click("cmdLoadSingle", b);
                ui.Get<TextBox>("tbMIF").Text = "edited";
                Assert.Equal(new[] { "Information: Mesh saved to " + b }, ui.Click("cmdSaveSingle"));

                // Clearing the box and loading again shows that "edited" was read back from the
                // saved file, not kept from before.
                ui.Get<TextBox>("tbMIF").Text = "";
                ui.Click("cmdLoadSingle", b);
                Assert.Equal("edited", ui.Get<TextBox>("tbMIF").Text);
            }
            string mif = Path.Combine(dir, "b.mif");
            // Chunk 0 holds an int32 length followed by the mesh path with its extension changed,
            // for example dir/b.msh becomes dir/b.mif.
            Assert.Equal(Ints(mif.Length).Concat(Encoding.ASCII.GetBytes(mif)), ChunksOf(File.ReadAllBytes(b))[0]);
        }

        [Fact]
        public void Folder_convert_walks_nested_folders_and_writes_the_reports()
        {
            string a = Write("top/a.msh", Mesh0A());
            string b = Write("top/one/two/b.msh", Build(0x0B, Faces(true)));
            string bad = Write("top/one/bad.msh", Build(7));
            // Files holding only "MSH" are skipped; they are neither converted nor reported.
            Write("top/tiny.msh", Encoding.ASCII.GetBytes("MSH"));
            Write("clean/tiny.msh", Encoding.ASCII.GetBytes("MSH"));
            string cwd = Environment.CurrentDirectory;
            // The reports are written to the current directory, so it is moved into the test
            // folder and restored in finally.
            Environment.CurrentDirectory = dir;
            try
            {
                using (var ui = new Ui())
                {
                    ui.Get<TextBox>("txtPathFolder").Text = Path.Combine(dir, "top");
                    Assert.Equal(new[] { "Information: Done Converting.\n\nMeshes Type 0x0A found: 1\n Meshes Type 0x0B found: 1" },
                                 ui.Click("cmdConvertFolder"));
                    Assert.Equal(2, File.ReadAllBytes(a)[3]);
                    Assert.Equal(2, File.ReadAllBytes(b)[3]);
                    Assert.Equal(new[] { "File " + a + " converted." }, File.ReadAllLines("MeshConverter_Report0A.txt"));
                    Assert.Equal(new[] { "File " + b + " converted." }, File.ReadAllLines("MeshConverter_Report0B.txt"));
                    Assert.Equal(new[] { "Error: File has wrong header version: 0x07 in file: " + bad },
                                 File.ReadAllLines("MeshConverter_ErrorReport.txt"));

                    // A folder with nothing to convert leaves no report files behind, and this
                    // includes the three written by the run above.
                    ui.Get<TextBox>("txtPathFolder").Text = Path.Combine(dir, "clean");
                    ui.Click("cmdConvertFolder");
                    Assert.Empty(Directory.GetFiles(dir, "MeshConverter_*.txt"));
                }
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
            }
        }
    }
}
