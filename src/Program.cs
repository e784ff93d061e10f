using System;
using System.Windows.Forms;

namespace Listener
{
    public static class Program
    {
        // the first argument is the TCP port the game sends its trees to
        [STAThread]
        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 9000;
            Application.EnableVisualStyles();
            Application.Run(new MainForm(port));
        }
    }
}
