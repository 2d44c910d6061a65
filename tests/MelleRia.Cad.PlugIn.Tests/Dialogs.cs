using System;
using System.Linq;
using System.Windows.Forms;

namespace MelleRia.Cad.PlugIn.Tests
{
    /// <summary>Answers a dialog that a command opens: acts on the form once it shows, inside its modal loop.</summary>
    public static class Dialogs
    {
        public static void When<T>(Action<T> act) where T : Form
        {
            var timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form == null)
                    return;
                timer.Stop();
                timer.Dispose();
                act(form);
            };
            timer.Start();
        }
    }
}
