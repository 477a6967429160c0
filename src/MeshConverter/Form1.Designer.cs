namespace MeshConverter
{
  partial class Form1
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
      this.label1 = new System.Windows.Forms.Label();
      this.tabControl1 = new System.Windows.Forms.TabControl();
      this.tp_single = new System.Windows.Forms.TabPage();
      this.panel1 = new System.Windows.Forms.Panel();
      this.label2 = new System.Windows.Forms.Label();
      this.button4 = new System.Windows.Forms.Button();
      this.cmdAddSingleReference = new System.Windows.Forms.Button();
      this.cmdImportRefBones = new System.Windows.Forms.Button();
      this.cmdSaveSingle = new System.Windows.Forms.Button();
      this.lblSingleReferenceMesh = new System.Windows.Forms.Label();
      this.cmdConvertSingle = new System.Windows.Forms.Button();
      this.cmdLoadSingle = new System.Windows.Forms.Button();
      this.label3 = new System.Windows.Forms.Label();
      this.txtPathSingle = new System.Windows.Forms.TextBox();
      this.tp_multi = new System.Windows.Forms.TabPage();
      this.lbConvertedFile = new System.Windows.Forms.Label();
      this.cmdConvertFolder = new System.Windows.Forms.Button();
      this.cmdBrowseFolder = new System.Windows.Forms.Button();
      this.label4 = new System.Windows.Forms.Label();
      this.txtPathFolder = new System.Windows.Forms.TextBox();
      this.tabPage1 = new System.Windows.Forms.TabPage();
      this.tbMIF = new System.Windows.Forms.TextBox();
      this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
      this.tabControl1.SuspendLayout();
      this.tp_single.SuspendLayout();
      this.panel1.SuspendLayout();
      this.tp_multi.SuspendLayout();
      this.tabPage1.SuspendLayout();
      this.SuspendLayout();
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.label1.Location = new System.Drawing.Point(119, 9);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(372, 31);
      this.label1.TabIndex = 0;
      this.label1.Text = "TQ:IT => GD Mesh Converter";

      // 
      // tabControl1
      // 
      this.tabControl1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
      this.tabControl1.Controls.Add(this.tp_single);
      this.tabControl1.Controls.Add(this.tp_multi);
      this.tabControl1.Controls.Add(this.tabPage1);
      this.tabControl1.Location = new System.Drawing.Point(12, 43);
      this.tabControl1.Name = "tabControl1";
      this.tabControl1.SelectedIndex = 0;
      this.tabControl1.Size = new System.Drawing.Size(586, 180);
      this.tabControl1.TabIndex = 1;
      // 
      // tp_single
      // 
      this.tp_single.BackColor = System.Drawing.SystemColors.Control;
      this.tp_single.Controls.Add(this.panel1);
      this.tp_single.Controls.Add(this.cmdSaveSingle);
      this.tp_single.Controls.Add(this.lblSingleReferenceMesh);
      this.tp_single.Controls.Add(this.cmdConvertSingle);
      this.tp_single.Controls.Add(this.cmdLoadSingle);
      this.tp_single.Controls.Add(this.label3);
      this.tp_single.Controls.Add(this.txtPathSingle);
      this.tp_single.Location = new System.Drawing.Point(4, 22);
      this.tp_single.Name = "tp_single";
      this.tp_single.Padding = new System.Windows.Forms.Padding(3);
      this.tp_single.Size = new System.Drawing.Size(578, 154);
      this.tp_single.TabIndex = 0;
      this.tp_single.Text = "Single File";
      // 
      // panel1
      // 
      this.panel1.Controls.Add(this.label2);
      this.panel1.Controls.Add(this.button4);
      this.panel1.Controls.Add(this.cmdAddSingleReference);
      this.panel1.Controls.Add(this.cmdImportRefBones);
      this.panel1.Location = new System.Drawing.Point(372, 23);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(184, 113);
      this.panel1.TabIndex = 17;
      this.panel1.Visible = false;
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Enabled = false;
      this.label2.Location = new System.Drawing.Point(52, 8);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(90, 13);
      this.label2.TabIndex = 11;
      this.label2.Text = "Bones Reference";
      // 
      // button4
      // 
      this.button4.Cursor = System.Windows.Forms.Cursors.Default;
      this.button4.Enabled = false;
      this.button4.Location = new System.Drawing.Point(40, 82);
      this.button4.Name = "button4";
      this.button4.Size = new System.Drawing.Size(104, 23);
      this.button4.TabIndex = 16;
      this.button4.Text = "export to .msh";
      this.button4.UseVisualStyleBackColor = true;
      this.button4.Click += new System.EventHandler(this.button4_Click);
      // 
      // cmdAddSingleReference
      // 
      this.cmdAddSingleReference.Cursor = System.Windows.Forms.Cursors.Default;
      this.cmdAddSingleReference.Enabled = false;
      this.cmdAddSingleReference.Location = new System.Drawing.Point(57, 53);
      this.cmdAddSingleReference.Name = "cmdAddSingleReference";
      this.cmdAddSingleReference.Size = new System.Drawing.Size(87, 23);
      this.cmdAddSingleReference.TabIndex = 4;
      this.cmdAddSingleReference.Text = "add";
      this.cmdAddSingleReference.UseVisualStyleBackColor = true;
      this.cmdAddSingleReference.Click += new System.EventHandler(this.cmdAddSingleReferenceMesh_Click);
      // 
      // cmdImportRefBones
      // 
      this.cmdImportRefBones.Cursor = System.Windows.Forms.Cursors.Default;
      this.cmdImportRefBones.Enabled = false;
      this.cmdImportRefBones.Location = new System.Drawing.Point(40, 24);
      this.cmdImportRefBones.Name = "cmdImportRefBones";
      this.cmdImportRefBones.Size = new System.Drawing.Size(104, 23);
      this.cmdImportRefBones.TabIndex = 12;
      this.cmdImportRefBones.Text = "import from .msh";
      this.cmdImportRefBones.UseVisualStyleBackColor = true;
      this.cmdImportRefBones.Click += new System.EventHandler(this.cmdImportRefBones_Click);
      // 
      // cmdSaveSingle
      // 
      this.cmdSaveSingle.Location = new System.Drawing.Point(239, 23);
      this.cmdSaveSingle.Name = "cmdSaveSingle";
      this.cmdSaveSingle.Size = new System.Drawing.Size(75, 23);
      this.cmdSaveSingle.TabIndex = 15;
      this.cmdSaveSingle.Text = "save";
      this.cmdSaveSingle.UseVisualStyleBackColor = true;
      this.cmdSaveSingle.Click += new System.EventHandler(this.cmdSaveSingle_Click);
      // 
      // lblSingleReferenceMesh
      // 
      this.lblSingleReferenceMesh.AutoSize = true;
      this.lblSingleReferenceMesh.Location = new System.Drawing.Point(7, 105);
      this.lblSingleReferenceMesh.Name = "lblSingleReferenceMesh";
      this.lblSingleReferenceMesh.Size = new System.Drawing.Size(86, 13);
      this.lblSingleReferenceMesh.TabIndex = 10;
      this.lblSingleReferenceMesh.Text = "Reference Mesh";
      // 
      // cmdConvertSingle
      // 
      this.cmdConvertSingle.Location = new System.Drawing.Point(7, 51);
      this.cmdConvertSingle.Name = "cmdConvertSingle";
      this.cmdConvertSingle.Size = new System.Drawing.Size(75, 23);
      this.cmdConvertSingle.TabIndex = 3;
      this.cmdConvertSingle.Text = "Convert";
      this.cmdConvertSingle.UseVisualStyleBackColor = true;
      this.cmdConvertSingle.Click += new System.EventHandler(this.cmdConvertSingle_Click);
      // 
      // cmdLoadSingle
      // 
      this.cmdLoadSingle.Location = new System.Drawing.Point(158, 23);
      this.cmdLoadSingle.Name = "cmdLoadSingle";
      this.cmdLoadSingle.Size = new System.Drawing.Size(75, 23);
      this.cmdLoadSingle.TabIndex = 2;
      this.cmdLoadSingle.Text = "Load";
      this.cmdLoadSingle.UseVisualStyleBackColor = true;
      this.cmdLoadSingle.Click += new System.EventHandler(this.cmdBrowseSingle_Click);
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.Location = new System.Drawing.Point(7, 9);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(26, 13);
      this.label3.TabIndex = 1;
      this.label3.Text = "File:";
      // 
      // txtPathSingle
      // 
      this.txtPathSingle.Location = new System.Drawing.Point(7, 25);
      this.txtPathSingle.Name = "txtPathSingle";
      this.txtPathSingle.Size = new System.Drawing.Size(145, 20);
      this.txtPathSingle.TabIndex = 0;
      // 
      // tp_multi
      // 
      this.tp_multi.BackColor = System.Drawing.SystemColors.Control;
      this.tp_multi.Controls.Add(this.lbConvertedFile);
      this.tp_multi.Controls.Add(this.cmdConvertFolder);
      this.tp_multi.Controls.Add(this.cmdBrowseFolder);
      this.tp_multi.Controls.Add(this.label4);
      this.tp_multi.Controls.Add(this.txtPathFolder);
      this.tp_multi.Location = new System.Drawing.Point(4, 22);
      this.tp_multi.Name = "tp_multi";
      this.tp_multi.Padding = new System.Windows.Forms.Padding(3);
      this.tp_multi.Size = new System.Drawing.Size(578, 154);
      this.tp_multi.TabIndex = 1;
      this.tp_multi.Text = "Folder";
      // 
      // lbConvertedFile
      // 
      this.lbConvertedFile.AutoSize = true;
      this.lbConvertedFile.Location = new System.Drawing.Point(97, 56);
      this.lbConvertedFile.Name = "lbConvertedFile";
      this.lbConvertedFile.RightToLeft = System.Windows.Forms.RightToLeft.No;
      this.lbConvertedFile.Size = new System.Drawing.Size(97, 13);
      this.lbConvertedFile.TabIndex = 8;
      this.lbConvertedFile.Text = "converted filename";
      // 
      // cmdConvertFolder
      // 
      this.cmdConvertFolder.Location = new System.Drawing.Point(7, 51);
      this.cmdConvertFolder.Name = "cmdConvertFolder";
      this.cmdConvertFolder.Size = new System.Drawing.Size(75, 23);
      this.cmdConvertFolder.TabIndex = 7;
      this.cmdConvertFolder.Text = "Convert";
      this.cmdConvertFolder.UseVisualStyleBackColor = true;
      this.cmdConvertFolder.Click += new System.EventHandler(this.cmdConvertFolder_Click);
      // 
      // cmdBrowseFolder
      // 
      this.cmdBrowseFolder.Location = new System.Drawing.Point(158, 23);
      this.cmdBrowseFolder.Name = "cmdBrowseFolder";
      this.cmdBrowseFolder.Size = new System.Drawing.Size(75, 23);
      this.cmdBrowseFolder.TabIndex = 6;
      this.cmdBrowseFolder.Text = "Browse";
      this.cmdBrowseFolder.UseVisualStyleBackColor = true;
      this.cmdBrowseFolder.Click += new System.EventHandler(this.cmdBrowseFolder_Click);
      // 
      // label4
      // 
      this.label4.AutoSize = true;
      this.label4.Location = new System.Drawing.Point(7, 9);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(39, 13);
      this.label4.TabIndex = 5;
      this.label4.Text = "Folder:";
      // 
      // txtPathFolder
      // 
      this.txtPathFolder.Location = new System.Drawing.Point(7, 25);
      this.txtPathFolder.Name = "txtPathFolder";
      this.txtPathFolder.Size = new System.Drawing.Size(145, 20);
      this.txtPathFolder.TabIndex = 4;
      // 
      // tabPage1
      // 
      this.tabPage1.Controls.Add(this.tbMIF);
      this.tabPage1.Location = new System.Drawing.Point(4, 22);
      this.tabPage1.Name = "tabPage1";
      this.tabPage1.Size = new System.Drawing.Size(578, 154);
      this.tabPage1.TabIndex = 2;
      this.tabPage1.Text = "mifData";
      this.tabPage1.UseVisualStyleBackColor = true;
      // 
      // tbMIF
      // 
      this.tbMIF.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
      this.tbMIF.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.tbMIF.Location = new System.Drawing.Point(4, 4);
      this.tbMIF.MaxLength = 0;
      this.tbMIF.Multiline = true;
      this.tbMIF.Name = "tbMIF";
      this.tbMIF.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
      this.tbMIF.Size = new System.Drawing.Size(571, 150);
      this.tbMIF.TabIndex = 0;
      this.tbMIF.WordWrap = false;
      // 
      // Form1
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(610, 235);
      this.Controls.Add(this.tabControl1);
      this.Controls.Add(this.label1);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Name = "Form1";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "Mesh Converter";
      this.tabControl1.ResumeLayout(false);
      this.tp_single.ResumeLayout(false);
      this.tp_single.PerformLayout();
      this.panel1.ResumeLayout(false);
      this.panel1.PerformLayout();
      this.tp_multi.ResumeLayout(false);
      this.tp_multi.PerformLayout();
      this.tabPage1.ResumeLayout(false);
      this.tabPage1.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Button cmdBrowseFolder;
    private System.Windows.Forms.Button cmdLoadSingle;
    private System.Windows.Forms.Button cmdConvertFolder;
    private System.Windows.Forms.Button cmdConvertSingle;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.TabControl tabControl1;
    private System.Windows.Forms.TabPage tp_multi;
    private System.Windows.Forms.TabPage tp_single;
    private System.Windows.Forms.TextBox txtPathFolder;
    private System.Windows.Forms.TextBox txtPathSingle;
    private System.Windows.Forms.Label lbConvertedFile;
    private System.Windows.Forms.Button cmdAddSingleReference;
    public System.Windows.Forms.Label lblSingleReferenceMesh;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.ToolTip toolTip1;
    private System.Windows.Forms.Button cmdSaveSingle;
    private System.Windows.Forms.Button cmdImportRefBones;
    private System.Windows.Forms.TabPage tabPage1;
    private System.Windows.Forms.TextBox tbMIF;
    private System.Windows.Forms.Button button4;
    private System.Windows.Forms.Panel panel1;

  }
}
