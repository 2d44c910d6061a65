using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace MelleRia.Cad.PlugIn.Tests
{
    /// <summary>Answers a dialog that a command opens: acts on the form once it shows, inside its modal loop.</summary>
    public static class Dialogs
    {
        public static void When<T>(Action<T> act) where T : Form => When(f => f is T, f => act((T)f));

        /// <summary>Acts on the next shown form whose type has the name given: Mono's own message box
        /// ("MessageBoxForm") and file dialog ("DialogForm") are not public types.</summary>
        public static void When(string typeName, Action<Form> act) => When(f => f.GetType().Name == typeName, act);

        private static void When(Func<Form, bool> match, Action<Form> act)
        {
            var timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && match(f));
                if (form == null)
                    return;
                timer.Stop();
                timer.Dispose();
                act(form);
            };
            timer.Start();
        }

        /// <summary>Types the name into the next file dialog and presses its open (or save) button, then runs what follows.</summary>
        public static void PickFile(string name, Action then = null) => When("DialogForm", f =>
        {
            const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
            object dialog = typeof(CommonDialog).Assembly.GetType("System.Windows.Forms.CommonDialog+DialogForm").GetField("owner", flags).GetValue(f);
            ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", flags).GetValue(dialog)).Text = name;
            ((Button)typeof(FileDialog).GetField("openSaveButton", flags).GetValue(dialog)).PerformClick();
            then?.Invoke();
        });

        /// <summary>Closes every message box shown until disposed, keeping their texts.</summary>
        public static Timer AnswerBoxes(List<string> texts)
        {
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "MessageBoxForm");
                if (box == null)
                    return;
                texts.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                box.Close();
            };
            timer.Start();
            return timer;
        }
    }
}
