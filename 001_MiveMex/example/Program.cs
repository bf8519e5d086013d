using System;
using System.IO;
using System.Windows.Forms;
using MiveMex;

namespace MiveMexExample
{
  // Shows a drawing (default: drawing.g beside the program, or the file given as the first argument)
  // in a WelvirioControl that fills the window.
  static class Program
  {
    [STAThread]
    static void Main( string[] args )
    {
      string file = args.Length > 0 ? args[0] : Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "drawing.g" );
      Form form = new Form { Text = "MiveMex example", ClientSize = new System.Drawing.Size( 500, 400 ) };
      WelvirioControl control = new WelvirioControl { Dock = DockStyle.Fill };
      form.Controls.Add( control );
      control.DrawingFile = file;
      Application.Run( form );
    }
  }
}
