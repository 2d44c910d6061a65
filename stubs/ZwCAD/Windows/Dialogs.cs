// Stand-in for the host's ZwSoft.ZwCAD.Windows colour, linetype and lineweight dialogs: plain forms
// with a list to choose from and OK / Cancel.
using System;
using System.Linq;
using System.Windows.Forms;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Colors;

namespace ZwSoft.ZwCAD.Windows
{
    /// <summary>A form with one list and OK / Cancel.</summary>
    public abstract class ChoiceDialog : Form
    {
        protected ChoiceDialog(string title)
        {
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new System.Drawing.Size(260, 300);
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 90, Top = 265, Width = 75 };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 175, Top = 265, Width = 75 };
            List = new ListBox { Left = 10, Top = 10, Width = 240, Height = 245 };
            List.DoubleClick += (sender, e) => { if (List.SelectedIndex >= 0) { DialogResult = DialogResult.OK; } };
            Controls.AddRange(new Control[] { List, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public ListBox List { get; }
    }

    /// <summary>Picks a colour by its index (1 to 255).</summary>
    public class ColorDialog : ChoiceDialog
    {
        public ColorDialog() : base("Select Color")
        {
            for (short i = 1; i <= 255; i++)
                List.Items.Add(i);
            List.SelectedIndex = 6;
        }

        public Color Color
        {
            get { return Color.FromColorIndex(ColorMethod.ByAci, (short)List.SelectedItem); }
            // A colour outside 1 to 255, such as ByLayer or ByBlock, shows as index 7 here, and
            // only index colours come back, while the host's dialog also offers ByLayer, ByBlock
            // and true colours.
            set { List.SelectedItem = value.ColorIndex > 0 && value.ColorIndex < 256 ? (object)value.ColorIndex : (short)7; }
        }
    }

    /// <summary>Picks one of the active drawing's linetypes.</summary>
    public class LinetypeDialog : ChoiceDialog
    {
        public LinetypeDialog() : base("Select Linetype")
        {
            Database db = ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
            foreach (ObjectId id in (LinetypeTable)db.LinetypeTableId.Target)
                List.Items.Add(((LinetypeTableRecord)id.Target).Name);
            List.SelectedIndex = List.Items.Count > 0 ? 0 : -1;
        }

        public ObjectId Linetype
        {
            get
            {
                var table = (LinetypeTable)ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database.LinetypeTableId.Target;
                return List.SelectedItem == null ? ObjectId.Null : table[(string)List.SelectedItem];
            }
            set { List.SelectedItem = (value.Target as LinetypeTableRecord)?.Name; }
        }
    }

    /// <summary>Picks a lineweight, ByLayer, ByBlock or Default included.</summary>
    public class LineWeightDialog : ChoiceDialog
    {
        public LineWeightDialog() : base("Lineweight")
        {
            foreach (LineWeight weight in Enum.GetValues(typeof(LineWeight)).Cast<LineWeight>().Distinct())
                List.Items.Add(weight);
            List.SelectedItem = LineWeight.ByLayer;
        }

        public LineWeight LineWeight
        {
            get { return (LineWeight)List.SelectedItem; }
            set { List.SelectedItem = value; }
        }
    }
}
