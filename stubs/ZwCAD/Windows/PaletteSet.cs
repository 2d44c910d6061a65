// Stand-in for the host's ZwSoft.ZwCAD.Windows.PaletteSet: a tool window holding the controls added
// to it, one tab each; docking places it at the left or right of the screen.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZwSoft.ZwCAD.Windows
{
    [Flags]
    public enum DockSides
    {
        None = 0, Left = 0x1000, Right = 0x2000, Top = 0x4000, Bottom = 0x8000
    }

    [Flags]
    public enum PaletteSetStyles
    {
        ShowPropertiesMenu = 2, ShowAutoHideButton = 4, ShowCloseButton = 8, NameEditable = 16,
        ShowTabForSingle = 64, UsePaletteNameAsTitleForSingle = 128, Snappable = 32, SingleRowDock = 512, NoTitleBar = 32768
    }

    public enum StateEventIndex
    {
        Hide = 0, Show = 1, ThemeChange = 2, ShowOnStartup = 3, HideOnStartup = 4
    }

    public delegate void PaletteSetStateEventHandler(object sender, PaletteSetStateEventArgs e);

    public class PaletteSetStateEventArgs : EventArgs
    {
        internal PaletteSetStateEventArgs(StateEventIndex newState)
        {
            NewState = newState;
        }

        public StateEventIndex NewState { get; }
    }

    public class Palette
    {
        internal Palette(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public class PaletteSet : Form
    {
        private readonly TabControl m_tabs = new TabControl { Dock = DockStyle.Fill };
        private DockSides m_dock;
        private bool m_closing;

        public PaletteSet(string name)
        {
            Name = name;
            Text = name;
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Controls.Add(m_tabs);
        }

        public PaletteSet(string name, Guid toolID) : this(name)
        {
        }

        public event PaletteSetStateEventHandler StateChanged;

        public int Count => m_tabs.TabPages.Count;

        public bool KeepFocus { get; set; }

        public DockSides DockEnabled { get; set; } = DockSides.Left | DockSides.Right | DockSides.Top | DockSides.Bottom;

        public PaletteSetStyles Style { get; set; }

        /// <summary>Docked sides keep the window at that edge of the screen, at its width and full height.</summary>
        public new DockSides Dock
        {
            get { return m_dock; }
            set
            {
                m_dock = value;
                Rectangle area = Screen.PrimaryScreen.WorkingArea;
                if (value == DockSides.Left)
                    Bounds = new Rectangle(area.Left, area.Top, Width, area.Height);
                else if (value == DockSides.Right)
                    Bounds = new Rectangle(area.Right - Width, area.Top, Width, area.Height);
            }
        }

        /// <summary>Adds the control as a new tab named name.</summary>
        public Palette Add(string name, Control control)
        {
            var page = new TabPage(name);
            control.Dock = DockStyle.Fill;
            page.Controls.Add(control);
            m_tabs.TabPages.Add(page);
            return new Palette(name);
        }

        /// <summary>Takes the tab away; its control is not disposed.</summary>
        public void Remove(int index)
        {
            TabPage page = m_tabs.TabPages[index];
            page.Controls.Clear();
            m_tabs.TabPages.RemoveAt(index);
            page.Dispose();
        }

        /// <summary>Reports the new state once the call that showed or hid the palette set has returned, like the host.</summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            var args = new PaletteSetStateEventArgs(Visible ? StateEventIndex.Show : StateEventIndex.Hide);
            BeginInvoke(new Action(() => StateChanged?.Invoke(this, args)));
        }

        public new void Close()
        {
            m_closing = true;
            base.Close();
        }

        /// <summary>Closing by the title bar only hides the palette set, like the host's.</summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (!m_closing && e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
        }
    }
}
