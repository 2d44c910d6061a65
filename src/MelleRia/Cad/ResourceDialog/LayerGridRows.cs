/*
 * Lays out a ten-column layer grid, fills each row from a LayerInfo and reads a LayerInfo back
 * from that row. Fill keeps the values ToLayer needs in cell Tags: the plot style name on the name
 * cell, a bool on each on, freeze, lock and plot cell, and the ARGB text on the color cell. The
 * cell Values hold only images and display text. AddColumns must run before NewRow, because
 * CreateCells copies the grid's columns and both Fill and ToLayer address cells by fixed index.
 * Line weights pass through LineWeightText on the way in and LineWeightCode on the way out.
 */
using System.Drawing;
using System.Windows.Forms;
using MelleRia.Cad.Common;
using ZwColor = ZwSoft.ZwCAD.Colors.Color;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 图层表格的列与行：0 图层名，1 开关，2 冻结，3 锁定，4 颜色，5 线型，6 线宽，7 颜色名，8 打印，9 说明。
    /// 开关类单元格的 Tag 存状态（bool），颜色单元格的 Tag 存 ARGB 文本；图像序号 2/3 开/关，4/5 解冻/冻结，
    /// 6/7 解锁/锁定，8/9 打印/不打印（0、1 为树节点图标）
    /// </summary>
    internal static class LayerGridRows
    {
        public static ImageList CreateImages()
        {
            // Fill reads images 2 to 9 by index, so the list must hold at least ten images.
            return ImageLibrary.BlankImageList(10);
        }

        public static void AddColumns(DataGridView grid)
        {
            grid.Columns.Add(Text("LayerName", "图层名", false));
            grid.Columns.Add(Image("IsOn", "开"));
            grid.Columns.Add(Image("IsFrozen", "冻结"));
            grid.Columns.Add(Image("IsLocked", "锁定"));
            grid.Columns.Add(Image("Color", "颜色"));
            grid.Columns.Add(Text("Linetype", "线型", true));
            grid.Columns.Add(Text("LineWeight", "线宽", true));
            grid.Columns.Add(Text("ColorName", "颜色名", true));
            grid.Columns.Add(Image("IsPlottable", "打印"));
            grid.Columns.Add(Text("Description", "说明", false));
            // Turning off the blank new row means every row in the grid is one built by NewRow.
            grid.AllowUserToAddRows = false;
            grid.RowHeadersVisible = false;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        }

        private static DataGridViewColumn Text(string name, string header, bool readOnly)
        {
            return new DataGridViewTextBoxColumn { Name = name, HeaderText = header, ReadOnly = readOnly, SortMode = DataGridViewColumnSortMode.NotSortable };
        }

        private static DataGridViewColumn Image(string name, string header)
        {
            // The color column is 100 wide to match the 100 by 20 swatch, and the state columns
            // are 40.
            return new DataGridViewImageColumn { Name = name, HeaderText = header, ReadOnly = true, Width = name == "Color" ? 100 : 40 };
        }

        public static DataGridViewRow NewRow(DataGridView grid, LayerInfo layer, ImageList images)
        {
            DataGridViewRow row = new DataGridViewRow();
            row.CreateCells(grid);
            Fill(row, layer, images);
            return row;
        }

        public static void Fill(DataGridViewRow row, LayerInfo layer, ImageList images)
        {
            row.Tag = layer;
            row.Cells[0].Value = layer.strLayerName;
            row.Cells[0].Tag = layer.strPlotStyleName;
            SetState(row.Cells[1], !layer.IsOff, images.Images[2], images.Images[3], layer.IsOff);
            SetState(row.Cells[2], !layer.IsFrozen, images.Images[4], images.Images[5], layer.IsFrozen);
            SetState(row.Cells[3], !layer.IsLocked, images.Images[6], images.Images[7], layer.IsLocked);
            int argb;
            // Text that is not an integer falls back to white, and the Tag stores that value, so
            // ToLayer returns "-1" (white's ARGB as an int) instead of the original text.
            if (!int.TryParse(layer.color, out argb)) argb = System.Drawing.Color.White.ToArgb();
            row.Cells[4].Value = Swatch(System.Drawing.Color.FromArgb(argb));
            row.Cells[4].Tag = argb.ToString();
            row.Cells[5].Value = layer.strLinetypeName;
            row.Cells[6].Value = LineWeightText(layer.strLineWeight);
            // The color-name column is for display only, and ToLayer never reads it back.
            row.Cells[7].Value = "Color_" + ZwColor.FromColor(System.Drawing.Color.FromArgb(argb)).ColorIndex;
            SetState(row.Cells[8], layer.IsPlottable, images.Images[8], images.Images[9], layer.IsPlottable);
            row.Cells[9].Value = layer.strDescription;
        }

        private static void SetState(DataGridViewCell cell, bool first, Image firstImage, Image secondImage, bool tag)
        {
            cell.Value = first ? firstImage : secondImage;
            cell.Tag = tag;
        }

        public static Bitmap Swatch(System.Drawing.Color color)
        {
            Bitmap bitmap = new Bitmap(100, 20);
            using (Graphics g = Graphics.FromImage(bitmap))
            using (SolidBrush brush = new SolidBrush(color))
            {
                g.FillRectangle(brush, new Rectangle(0, 0, 100, 20));
            }
            return bitmap;
        }

        public static LayerInfo ToLayer(DataGridViewRow row)
        {
            // A fresh LayerInfo is built from the cells alone, without consulting row.Tag, so only
            // the fields shown in the grid are set.
            LayerInfo layer = new LayerInfo();
            layer.strLayerName = System.Convert.ToString(row.Cells[0].Value);
            layer.strPlotStyleName = row.Cells[0].Tag as string;
            layer.IsOff = IsTrue(row.Cells[1].Tag);
            layer.IsFrozen = IsTrue(row.Cells[2].Tag);
            layer.IsLocked = IsTrue(row.Cells[3].Tag);
            layer.color = row.Cells[4].Tag as string;
            layer.strLinetypeName = System.Convert.ToString(row.Cells[5].Value);
            layer.strLineWeight = LineWeightCode(System.Convert.ToString(row.Cells[6].Value));
            layer.IsPlottable = IsTrue(row.Cells[8].Tag);
            layer.strDescription = System.Convert.ToString(row.Cells[9].Value);
            return layer;
        }

        private static bool IsTrue(object tag)
        {
            // A missing or non-bool Tag reads as false.
            return tag is bool && (bool)tag;
        }

        /// <summary>
        /// "-1" 随层，"-2" 随块，"-3" 默认，其余为毫米数（如 "0.25" 显示为 "0.25 mm"）
        /// </summary>
        public static string LineWeightText(string code)
        {
            switch (code)
            {
                case "-1": return "随层";
                case "-2": return "随块";
                case "-3": return "默认";
            }
            double mm;
            // For example, "0.250" parses to 0.25 and shows as "0.25 mm", so a round trip through
            // LineWeightCode gives "0.25". Text that does not parse, including null, comes back
            // unchanged.
            if (double.TryParse(code, out mm)) return mm.ToString() + " mm";
            return code;
        }

        public static string LineWeightCode(string text)
        {
            switch (text)
            {
                case "随层": return "-1";
                case "随块": return "-2";
                case "默认": return "-3";
            }
            // Only text ending in " mm" is trimmed, so "0.25 mm" becomes "0.25"; any other text,
            // including null, passes through.
            return text != null && text.EndsWith(" mm") ? text.Substring(0, text.Length - 3) : text;
        }
    }
}
