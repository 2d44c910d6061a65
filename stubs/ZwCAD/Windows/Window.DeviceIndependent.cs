// Stand-in for the host's ZwSoft.ZwCAD.Windows.Window: its size and place in device-independent
// units (WPF's System.Windows types, from WindowsBase). The stand-in's main window fills the
// screen's working area.
namespace ZwSoft.ZwCAD.Windows
{
    public partial class Window
    {
        public System.Windows.Size DeviceIndependentSize =>
            new System.Windows.Size(System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width, System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height);

        public System.Windows.Point DeviceIndependentLocation =>
            new System.Windows.Point(System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Left, System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Top);
    }
}
