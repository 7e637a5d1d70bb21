using System;
using System.IO.Ports;
using System.Windows.Forms;

namespace TorneVo
{
    static class Program
    {
        /// <summary>
        /// The port is the first argument, else the first one the system lists, else none.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            string port = null;
            if (args.Length > 0)
            {
                port = args[0];
            }
            else
            {
                string[] names = SerialPort.GetPortNames();
                if (names.Length > 0)
                {
                    port = names[0];
                }
            }
            Application.EnableVisualStyles();
            Application.Run(new FormStatus(port));
        }
    }
}
