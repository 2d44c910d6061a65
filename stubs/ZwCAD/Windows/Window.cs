// Stand-in for the host's ZwSoft.ZwCAD.Windows.Window: the main window and a document's window.
// The stand-in's command line is the console, so these windows have no handle of their own.
using System;

namespace ZwSoft.ZwCAD.Windows
{
    public partial class Window
    {
        internal Window()
        {
        }

        public IntPtr Handle => IntPtr.Zero;
    }
}
