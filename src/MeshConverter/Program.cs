/*
 * Entry point: enables visual styles and default text rendering, then runs Form1 until it closes.
 */
namespace MeshConverter
{
  #region Using Directives

  using System;
  using System.Windows.Forms;

  #endregion

  internal static class Program
  {
    [STAThread]
    private static void Main()
    {
      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);
      Application.Run(new Form1());
    }
  }
}
