/*
 * Windows Forms front end that rewrites mesh files in place through Mesh.Parse and GetBytes. The
 * Single File tab loads one file and shows its MIF text for editing. From there it can convert the
 * file, save edited MIF text back, or copy bones from a reference mesh. The Folder tab walks a
 * directory tree and converts each file whose name ends in lowercase ".msh". In both paths the
 * byte at offset 3 decides the handling: 0x0A and 0x0B are re-serialised and other values are
 * rejected. Folder runs fill shared lists and counters that three report writers read afterwards,
 * so these are cleared and reset at the start of each run.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;

using ELNODOR.Mesh;

#endregion

namespace MeshConverter
{
  public partial class Form1 : Form
  {

    /// <summary>
    /// Paths of type 0x0A files converted in the current folder run, in visit order; the 0A report
    /// writes the first count0A entries, so this list and count0A must grow together.
    /// </summary>
    List<string> Files0A = new List<string>();
    /// <summary>
    /// Counterpart of Files0A for type 0x0B files, read up to count0B by WriteSuccess0BReport.
    /// </summary>
    List<string> Files0B = new List<string>();
    /// <summary>
    /// Paths whose byte 3 was neither 0x0A nor 0x0B, paired by index with Versions;
    /// ConvertFolderMesh appends to both together and WriteErrorReport reads them in step.
    /// </summary>
    List<string> Errors = new List<string>();
    /// <summary>
    /// Hex text of the rejected byte for each Errors entry, e.g. 2 formats as "0x02" and 255 as
    /// "0xFF".
    /// </summary>
    List<string> Versions = new List<string>();
    /// <summary>
    /// Successful 0x0A and 0x0B conversions in the current folder run; reset only when a valid
    /// folder is given, and they bound the report loops.
    /// </summary>
    private int count0A;
    private int count0B;

    public Form1()
    {
      InitializeComponent();
      // Tooltips show even while the form is not the active window.
      toolTip1.ShowAlways = true;

      // Empty label text is the no-reference state that ConvertSingleMesh tests before trying to
      // load a reference mesh.
      lbConvertedFile.Text = "";
      lblSingleReferenceMesh.Text = "";

    }

    /// <summary>
    /// Recursively visits every subdirectory of sDir depth-first, converting the files of each
    /// folder before descending into its own subfolders. Files directly in sDir are not visited
    /// here, which is why cmdConvertFolder_Click handles the top folder itself first.
    /// </summary>
    private void BrowseFiles(string sDir)
    {
      foreach (string d in Directory.GetDirectories(sDir))
      {
        // search for mesh file names
        foreach (string f in Directory.GetFiles(d))
        {
          if (File.Exists(f))
          {
            // EndsWith is case-sensitive here, so a name ending in ".MSH" is skipped.
            if (f.EndsWith(".msh")) ConvertFolderMesh(f);
          }
        }
        BrowseFiles(d);
      }
    }

    private void cmdBrowseFolder_Click(object sender, EventArgs e)
    {
      FolderBrowserDialog dlg = new FolderBrowserDialog();

      if (dlg.ShowDialog() == DialogResult.OK) txtPathFolder.Text = dlg.SelectedPath;
    }


    private void cmdBrowseSingle_Click(object sender, EventArgs e)
    {
      OpenFileDialog dlg = new OpenFileDialog();

      dlg.Filter = "Mesh Files|*.msh";
      dlg.Title = "Select a Mesh File";

      if (dlg.ShowDialog() == DialogResult.OK)
      {
        // Cleared before parsing so a failed load does not leave the previous file's MIF text in
        // the editor, where cmdSaveSingle_Click would write it into the newly chosen path.
        tbMIF.Text = string.Empty;
        txtPathSingle.Text = dlg.FileName;

        // The whole file is read twice: once here for the header byte and once inside Mesh.Parse.
        // A file that Mesh.Parse rejects, one shorter than 4 bytes included, is reported and the
        // load stops before file[3] is read.
        byte[] file = File.ReadAllBytes(txtPathSingle.Text);
        Mesh mesh;
        try
        {
          mesh = Mesh.Parse(file);
        }
        catch (Exception ex)
        {
          MessageBox.Show("Something went wrong while parsing the mesh data!\n\n Error: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
          return;
        }
        // A mesh without MIF text data leaves the editor empty.
        if (mesh.MifTextData != null) tbMIF.Text = mesh.MifTextData.Text;

        // Byte 3 follows the three-byte signature; 0x02 disables Convert, 0x0A and 0x0B enable it,
        // and any other value leaves the button as the previous file set it.
        byte MeshType = file[3];
        switch (MeshType)
        {
          case 0x02:
            {
              cmdConvertSingle.Enabled = false;
            }
            break;
          // set values for 0A Mesh
          case 0x0A:
            {
              cmdConvertSingle.Enabled = true;
            }
            break;
          // set values for 0B Mesh
          case 0x0B:
            {
              cmdConvertSingle.Enabled = true;
            }
            break;
        }
      }
    }

    /// <summary>
    /// Lists are cleared even when the folder check fails, but the counters are reset only for a
    /// valid folder.
    /// </summary>
    private void cmdConvertFolder_Click(object sender, EventArgs e)
    {
      Errors.Clear();
      Versions.Clear();
      Files0A.Clear();
      Files0B.Clear();
      if ((txtPathFolder.Text != "") && (Directory.Exists(txtPathFolder.Text)))
      {
        count0A = 0;
        count0B = 0;

        // Top-level files are converted first, then BrowseFiles covers all subfolders, so each
        // file is visited once.
        foreach (string f in Directory.GetFiles(txtPathFolder.Text))
        {
          if (File.Exists(f))
          {
            if (f.EndsWith(".msh")) ConvertFolderMesh(f);
          }
        }

        BrowseFiles(txtPathFolder.Text);

        Console.WriteLine("\ntotal: MSH0A #{0} MSH0B #{1}\n", count0A, count0B);
        // Each report writer deletes its previous file first, so a run with no matches leaves no
        // stale report behind.
        WriteSuccess0AReport();
        WriteSuccess0BReport();
        WriteErrorReport();

        MessageBox.Show(string.Format("Done Converting.\n\nMeshes Type 0x0A found: {0}\n Meshes Type 0x0B found: {1}", count0A, count0B), "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
      }
      else
      {
        MessageBox.Show("You need to select a folder to convert files from using the browse button or by filling in the folderpath by hand.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    private void cmdConvertSingle_Click(object sender, EventArgs e)
    {
      // Conversion needs a non-empty path to an existing file whose name ends in ".msh"; each
      // failed check shows its own message.
      if ((txtPathSingle.Text != "") && (File.Exists(txtPathSingle.Text)))
      {
        if (txtPathSingle.Text.EndsWith(".msh"))
        {
          ConvertSingleMesh(txtPathSingle.Text);
        }
        else
        {
          MessageBox.Show("File is not a mesh.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
      }
      else
      {
        MessageBox.Show("You need to select a file to convert using the browse button or by filling in the filepath by hand.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    /// <summary>
    /// Converts one file during a folder run. It reads byte 3 through a short-lived stream and
    /// updates the progress label. For 0x0A or 0x0B it parses the whole file and writes GetBytes
    /// output over the same path, recording it in the matching list and counter; any other byte is
    /// logged to Errors and Versions. Parse or write failures show a message box and leave the file
    /// out of all reports and counts. Files of 3 bytes or fewer are skipped without any record.
    /// </summary>
    private void ConvertFolderMesh(string strFilename)
    {
      Mesh m;
      Mesh mr = null;

      bool bSuccess = false;

      FileStream file = new FileStream(strFilename, FileMode.Open);
      BinaryReader r = new BinaryReader(file, Encoding.Default);

      string fName;
      string fileEnd;


      // The version byte at position 3 exists only when the file is longer than 3 bytes.
      if (file.Length > 3)
      {
        file.Position = 3; //skip "MSH"
        byte version = r.ReadByte();
        // Closed here, before ReadAllBytes and WriteAllBytes reopen the file, because this
        // FileStream's open handle would block the overwrite; the Close calls at the end then have
        // no effect.
        r.Close();
        file.Close();

        // Long paths are shortened for the label to the first 3 characters, " ... ", then the last
        // 42, so a 60-character path shows as 50 characters.
        if (strFilename.Length > 50)
        {
          fName = strFilename.Substring(0, 3);
          fileEnd = strFilename.Substring(strFilename.Length - 42, 42);
          lbConvertedFile.Text = fName + " ... " + fileEnd;
        }
        else
        {
          lbConvertedFile.Text = strFilename;
        }
        // Forces a repaint now, since the whole folder run executes on the UI thread without
        // returning to the message loop.
        lbConvertedFile.Update();

        switch (version)
        {
          // set values for 0A Mesh
          case 0x0A:
            {
              try
              {
                // load mesh as is...
                m = Mesh.Parse(File.ReadAllBytes(strFilename));
                if (bSuccess)
                {
                  if (mr != null) m.Bones = mr.Bones;
                  else MessageBox.Show("No reference mesh!!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                // write old data
                byte[] MeshData = m.GetBytes();
                File.WriteAllBytes(strFilename, MeshData);
                // Path and count are added together only after the write succeeds, keeping Files0A
                // and count0A in step.
                Files0A.Add(strFilename);
                count0A++;
              }
              catch (Exception ex)
              {
                MessageBox.Show("Something went wrong while parsing the mesh data!\n\n Error: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
              }
            }
            break;

          // set values for 0B Mesh
          case 0x0B:
            {
              try
              {
                // load mesh as is...
                m = Mesh.Parse(File.ReadAllBytes(strFilename));
                if (bSuccess)
                {
                  if (mr != null) m.Bones = mr.Bones;
                  else MessageBox.Show("No reference mesh!!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                // write old data
                byte[] MeshData = m.GetBytes();
                File.WriteAllBytes(strFilename, MeshData);
                Files0B.Add(strFilename);
                count0B++;
              }
              catch (Exception ex)
              {
                MessageBox.Show("Something went wrong while parsing the mesh data!\n\n Error: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
              }
            }
            break;

          // Error!
          default:
            {
              // Errors and Versions are appended together so their indices match in the error
              // report.
              Errors.Add(strFilename);
              Versions.Add("0x" + version.ToString("X2"));
            }
            break;
        }
      }

      if (r != null) r.Close();
      if (file != null) file.Close();
    }

    /// <summary>
    /// Converts the Single File tab's file in place. When lblSingleReferenceMesh holds a path that
    /// Mesh.Parse accepts, that reference mesh's data is copied in before GetBytes. A reference
    /// that fails to parse is ignored without a message, and the file is converted without it.
    /// </summary>
    private void ConvertSingleMesh(string strFilename)
    {
      Mesh m;
      Mesh mr = null;
      bool bSuccess = false;

      if (lblSingleReferenceMesh.Text != "") {
        try
        {
          mr = Mesh.Parse(File.ReadAllBytes(lblSingleReferenceMesh.Text));
          bSuccess = true;
        }
        catch
        {
          bSuccess = false;
        }
      }

      FileStream file = new FileStream(strFilename, FileMode.Open);
      BinaryReader r = new BinaryReader(file, Encoding.Default);

      // A file of 3 bytes or fewer gets no message at all.
      if (file.Length > 3)
      {
        file.Position = 3; //skip "MSH"
        byte version = r.ReadByte();
        r.Close();
        file.Close();

        switch (version)
        {
          // set values for 0A Mesh
          case 0x0A:
            {
              try
              {
                // load mesh as is...
                m = Mesh.Parse(File.ReadAllBytes(strFilename));

                // copy attachments as well
                if (bSuccess)
                {
                  if (mr != null){
                    m.Bones = mr.Bones;
                    // For type 0x0A the reference supplies bones, the MIF reference and the MIF
                    // text. MIF and text are copied only when the reference has them, so otherwise
                    // the converted file keeps its own.
                    if (mr.MIF != null) m.MIF = mr.MIF;
                    if (mr.MifTextData != null) m.MifTextData = mr.MifTextData;
                  }
                  else {
                    MessageBox.Show("No reference mesh!!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                  }
                }
                // write old data
                byte[] MeshData = m.GetBytes();
                File.WriteAllBytes(strFilename, MeshData);
                MessageBox.Show("Successfully converted mesh: " + strFilename, "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
              }
              catch (Exception ex)
              {
                MessageBox.Show("Something went wrong while parsing the mesh data!\n\n Error: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
              }

            }
            break;

          // set values for 0B Mesh
          case 0x0B:
            {
              try
              {
                // load mesh as is...
                m = Mesh.Parse(File.ReadAllBytes(strFilename));
                if (bSuccess)
                {
                  if (mr != null)
                  {
                    // Type 0x0B takes bones and MIF text from the reference, but keeps its own MIF
                    // value.
                    m.Bones = mr.Bones;
                    if (mr.MifTextData != null) m.MifTextData = mr.MifTextData;
                  }
                  else {
                    MessageBox.Show("No reference mesh!!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                  }
                }
                // write old data
                byte[] MeshData = m.GetBytes();
                File.WriteAllBytes(strFilename, MeshData);
                MessageBox.Show("Successfully converted mesh: " + strFilename, "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
              }
              catch (Exception ex)
              {
                MessageBox.Show("Something went wrong while parsing the mesh data!\n\n Error: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
              }
            }
            break;

          // Error!
          default:
            {
              MessageBox.Show("Wrong header version. File is not a TQ mesh.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            break;
        }
      }
      if (r != null) r.Close();
      if (file != null) file.Close();
    }

    /// <summary>
    /// Writes one line per rejected file to MeshConverter_ErrorReport.txt in the current working
    /// directory, pairing Versions[i] with Errors[i]; when Errors is empty the file is only
    /// deleted.
    /// </summary>
    private void WriteErrorReport()
    {
      string filename = "MeshConverter_ErrorReport.txt";
      if (File.Exists(filename))
      {
        File.Delete(filename);
      }

      if (Errors.Count > 0)
      {
        FileStream fw = new FileStream(filename, FileMode.Create);
        StreamWriter sw = new StreamWriter(fw);

        for (int i = 0; i < Errors.Count; i++)
        {
          sw.WriteLine("Error: File has wrong header version: " + Versions[i] + " in file: " + Errors[i]);
        }
        sw.Close();
        fw.Close();
      }
    }

    /// <summary>
    /// Same pattern for type 0x0A files, looping up to count0A while indexing Files0A, so the two
    /// must match.
    /// </summary>
    private void WriteSuccess0AReport()
    {
      string filename = "MeshConverter_Report0A.txt";
      if (File.Exists(filename))
      {
        File.Delete(filename);
      }

      if (count0A > 0)
      {
        FileStream fw = new FileStream(filename, FileMode.Create);
        StreamWriter sw = new StreamWriter(fw);

        for (int i = 0; i < count0A; i++)
        {
          sw.WriteLine("File {0} converted.", Files0A[i]);
        }

        sw.Close();
        fw.Close();
      }
    }

    /// <summary>
    /// Type 0x0B counterpart of WriteSuccess0AReport, using count0B and Files0B.
    /// </summary>
    private void WriteSuccess0BReport()
    {
      string filename = "MeshConverter_Report0B.txt";
      if (File.Exists(filename))
      {
        File.Delete(filename);
      }

      if (count0B > 0)
      {
        FileStream fw = new FileStream(filename, FileMode.Create);
        StreamWriter sw = new StreamWriter(fw);

        for (int i = 0; i < count0B; i++)
        {
          sw.WriteLine("File {0} converted.", Files0B[i]);
        }

        sw.Close();
        fw.Close();
      }
    }

    /// <summary>
    /// Only records the chosen path; ConvertSingleMesh parses it later, so the reference file is
    /// read at conversion time.
    /// </summary>
    private void cmdAddSingleReferenceMesh_Click(object sender, EventArgs e)
    {
      OpenFileDialog dlg = new OpenFileDialog();

      dlg.Filter = "Mesh Files|*.msh";
      dlg.Title = "Select a Mesh File";

      if (dlg.ShowDialog() == DialogResult.OK)
      {
        lblSingleReferenceMesh.Text = dlg.FileName;
      }
    }

    /// <summary>
    /// Copies the bones of a chosen reference mesh into the Single File tab's mesh and rewrites
    /// that file in place; nothing happens if no main path is set. The main file's bytes are read
    /// before the reference is parsed, and the label keeps the reference path even when parsing
    /// fails.
    /// </summary>
    private void cmdImportRefBones_Click(object sender, EventArgs e)
    {
      OpenFileDialog dlg = new OpenFileDialog();

      dlg.Filter = "Mesh Files|*.msh";
      dlg.Title = "Select a Mesh File";

      if (dlg.ShowDialog() == DialogResult.OK && txtPathSingle.Text != "")
      {
        string sMain = txtPathSingle.Text;
        byte[] mainBytes = File.ReadAllBytes(sMain);

        string sReference = dlg.FileName;
        lblSingleReferenceMesh.Text = dlg.FileName;

        Mesh mesh = null;
        Mesh mshref = null;
        try
        {
          mshref = Mesh.Parse(File.ReadAllBytes(sReference));
          // A reference without bones leaves the main file unchanged.
          if (mshref.Bones != null)
          {
            mesh = Mesh.Parse(mainBytes);
            mesh.Bones = mshref.Bones;
            byte[] MeshData = mesh.GetBytes();
            File.WriteAllBytes(sMain, MeshData);

            MessageBox.Show("Bones written: " + mesh.Bones.Length, "Info", MessageBoxButtons.OK, MessageBoxIcon.Information);
          }
          else
          {
            MessageBox.Show("Mesh contains no bones!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
          }
        }
        catch (Exception ex)
        {
          MessageBox.Show("Something went wrong while parsing the mesh data!\n\n Error: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
      }
    }

    /// <summary>
    /// Rewrites the loaded mesh with the MIF text from the editor. It derives a MIF path from the
    /// mesh path, then either adds MIF data, updates the existing text, or clears both.
    /// </summary>
    private void cmdSaveSingle_Click(object sender, EventArgs e)
    {
      Mesh mesh = null;

      try
      {
        if (txtPathSingle.Text != "")
        {
          string sMain = txtPathSingle.Text;
          byte[] mainBytes = File.ReadAllBytes(sMain);

          string strMif = sMain;
          string mifPath = string.Empty;
          int index = strMif.LastIndexOf(".");

          // Example: C:\game\resources\items\sword.msh gives strMif
          // C:\game\resources\items\sword.mif; "\resources\" starts at index 7, so mifPath becomes
          // \resources\items\sword.mif. Without that folder, or with it at index 0, the full .mif
          // path is used.
          int idx2 = strMif.LastIndexOf("\\resources\\");

          // A path with no dot anywhere aborts the save before the mesh is parsed.
          if (index >= 0)
          {
            strMif = strMif.Substring(0, index) + ".mif";
            if (idx2 > 0)
            {
              mifPath = strMif.Substring(idx2, strMif.Length - idx2);
            }
            else
            {
              mifPath = strMif;
            }

          }
          else
          {
            MessageBox.Show("Inconsistent filename.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
          }

          mesh = Mesh.Parse(mainBytes);

          // A new MIF path and text are set only when the mesh had no MIF and the editor has text.
          // An existing MIF keeps its path and takes the edited text. An empty editor sets MIF to
          // an empty string and empties any text.
          if (mesh.MIF == null && tbMIF.Text != string.Empty)
          {
            mesh.MIF = mifPath;
            mesh.MifTextData = new ParseMifData(tbMIF.Text);
          }
          else if (mesh.MIF != null && tbMIF.Text != string.Empty)
            mesh.MifTextData.Text = tbMIF.Text;
          else
          {
            mesh.MIF = String.Empty;
            if (mesh.MifTextData != null) mesh.MifTextData.Text = String.Empty;
          }

          byte[] MeshData = mesh.GetBytes();
          File.WriteAllBytes(sMain, MeshData);
          MessageBox.Show("Mesh saved to " + sMain, "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show("Something went wrong while parsing the mesh data!\n\n Error: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    private void button4_Click(object sender, EventArgs e)
    {
      MessageBox.Show("Not implemented yet!", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
    }

  }
}
