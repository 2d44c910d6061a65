using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

[assembly: MelleRia.Cad.PlugIn.Tests.DialogsChecked]

namespace MelleRia.Cad.PlugIn.Tests
{
    /// <summary>Checks after each test that the dialogs it expected showed and closed.</summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class DialogsCheckedAttribute : Xunit.Sdk.BeforeAfterTestAttribute
    {
        public override void After(MethodInfo methodUnderTest) => Dialogs.Finish();
    }

    /// <summary>Answers a dialog that a command opens: acts on the form once it shows, inside its modal loop.</summary>
    public static class Dialogs
    {
        public static void When<T>(Action<T> act) where T : Form => When(f => f is T, f => act((T)f));

        /// <summary>Acts on the next shown form whose type has the name given: Mono's own message box
        /// ("MessageBoxForm") and file dialog ("DialogForm") are not public types.</summary>
        public static void When(string typeName, Action<Form> act) => When(f => f.GetType().Name == typeName, act);

        /// <summary>How long a dialog may take to show, and to close once answered.</summary>
        const double BoundSeconds = 10;

        static readonly List<Timer> s_waiting = new List<Timer>();
        static readonly List<Form> s_answered = new List<Form>();
        static readonly List<string> s_faults = new List<string>();

        private static void When(Func<Form, bool> match, Action<Form> act)
        {
            DateTime until = DateTime.Now.AddSeconds(BoundSeconds);
            var timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && match(f));
                if (form == null && DateTime.Now <= until)
                    return;
                timer.Stop();
                s_waiting.Remove(timer);
                if (form == null)
                {
                    s_faults.Add("an expected dialog did not show");
                    return;
                }
                s_answered.Add(form);
                try
                {
                    act(form);
                }
                catch (Exception ex)
                {
                    s_faults.Add("answering " + form.Text + " failed: " + ex);
                }
                CloseIfOpenAfter(form, BoundSeconds);
            };
            s_waiting.Add(timer);
            timer.Start();
        }

        /// <summary>Closes the dialog, as a fault, if it is still open after the time given.</summary>
        static void CloseIfOpenAfter(Form form, double seconds)
        {
            var timer = new Timer { Interval = (int)(seconds * 1000) };
            timer.Tick += (sender, e) =>
            {
                timer.Dispose();
                if (IsOpen(form))
                    Close(form);
            };
            timer.Start();
        }

        static bool IsOpen(Form form) => !form.IsDisposed && form.Visible;

        static void Close(Form form)
        {
            s_faults.Add(form.Text + " did not close");
            form.DialogResult = DialogResult.Cancel;
            form.Close();
        }

        /// <summary>After each test: fails it for each dialog expected that did not show or did not close, and closes those.</summary>
        public static void Finish()
        {
            foreach (Timer timer in s_waiting)
            {
                timer.Dispose();
                s_faults.Add("an expected dialog did not show");
            }
            s_waiting.Clear();
            foreach (Form form in s_answered.Where(IsOpen).ToList())
                Close(form);
            s_answered.Clear();
            string[] faults = s_faults.ToArray();
            s_faults.Clear();
            if (faults.Length > 0)
                throw new Xunit.Sdk.XunitException(string.Join("; ", faults));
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

        /// <summary>Closes every message box shown until disposed, keeping their texts; with pressOk, presses its OK or Yes where it has one.</summary>
        public static Timer AnswerBoxes(List<string> texts, bool pressOk = false)
        {
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "MessageBoxForm");
                if (box == null)
                    return;
                texts.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                Button ok = pressOk ? AllControls(box).OfType<Button>().FirstOrDefault(b => b.Text == "OK" || b.Text == "Yes") : null;
                if (ok != null)
                    ok.PerformClick();
                else
                    box.Close();
            };
            timer.Start();
            return timer;
        }

        static IEnumerable<Control> AllControls(Control control) =>
            control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(AllControls(c)));
    }
}
