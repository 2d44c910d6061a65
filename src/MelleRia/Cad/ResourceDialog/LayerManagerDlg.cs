/*
 * Shows a two-level tree of majors and their rules beside a grid of one rule's layers, and turns
 * grid rows back into LayerInfo objects. BuildTreeNode must run first, because AppendMajorNode and
 * GetMajorTreeNode both work under Nodes[0], the single root it creates. The tree and the grid
 * share one ImageList. Rows are written by LayerGridRows.NewRow and read by LayerGridRows.ToLayer,
 * so both depend on the column layout that AddColumns sets up.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using MelleRia.Cad.Common;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 标准图层管理：左侧 专业/规则 树（根节点下为专业，专业下为规则），右侧为所选规则的图层表格。
    /// 按钮的处理由调用方挂接
    /// </summary>
    public partial class LayerManagerDlg : Form
    {
        public ImageList Images;

        public LayerManagerDlg()
        {
            InitializeComponent();
            // The image list is created before it is attached to the tree, and the columns are
            // added before any row can be inserted.
            Images = LayerGridRows.CreateImages();
            MajorTree.ImageList = Images;
            LayerGridRows.AddColumns(LayerGridView);
        }

        public void BuildTreeNode(List<LayerMajorInfo> majors)
        {
            MajorTree.BeginUpdate();
            // Clearing first means a rebuild never duplicates nodes, and the new root is always at
            // index 0.
            MajorTree.Nodes.Clear();
            TreeNode root = MajorTree.Nodes.Add("标准图层");
            foreach (LayerMajorInfo major in majors) AppendMajorNode(major);
            root.Expand();
            MajorTree.EndUpdate();
            // Selecting the root only after EndUpdate leaves the tree showing the root with no
            // rule chosen.
            MajorTree.SelectedNode = root;
        }

        public TreeNode AppendMajorNode(LayerMajorInfo major)
        {
            // Requires the root from BuildTreeNode; on an empty tree Nodes[0] throws.
            TreeNode node = MajorTree.Nodes[0].Nodes.Add(major.Major);
            node.Tag = major;
            // A null rule list gives a major node with no children.
            if (major.listLayerRuleInfo != null)
                foreach (LayerRuleInfo rule in major.listLayerRuleInfo) AppendRuleNode(node, rule);
            return node;
        }

        public TreeNode AppendRuleNode(TreeNode majorNode, LayerRuleInfo rule)
        {
            TreeNode node = majorNode.Nodes.Add(rule.RuleName);
            // Rule nodes use image 1; major nodes keep the tree's default image.
            node.ImageIndex = node.SelectedImageIndex = 1;
            node.Tag = rule;
            return node;
        }

        public TreeNode GetMajorTreeNode(string majorName)
        {
            if (MajorTree.Nodes.Count == 0) return null;
            // Searches majors only, by exact text, and returns the first match when names repeat.
            foreach (TreeNode node in MajorTree.Nodes[0].Nodes)
                if (node.Text == majorName) return node;
            return null;
        }

        public TreeNode GetRuleNode(TreeNode majorNode, string ruleName)
        {
            foreach (TreeNode node in majorNode.Nodes)
                if (node.Text == ruleName) return node;
            return null;
        }

        public DataGridViewRow GetRowByName(string layerName)
        {
            foreach (DataGridViewRow row in LayerGridView.Rows)
                if (System.Convert.ToString(row.Cells[0].Value) == layerName) return row;
            return null;
        }

        public void UpdataGridView(List<LayerInfo> layers)
        {
            LayerGridView.Rows.Clear();
            foreach (LayerInfo layer in layers) AppendGridViewRow(layer);
        }

        public void AppendGridViewRow(LayerInfo layer)
        {
            LayerGridView.Rows.Add(LayerGridRows.NewRow(LayerGridView, layer, Images));
        }

        public void InsertGridViewRow(LayerInfo layer, int index)
        {
            // The index must lie between 0 and the current row count.
            LayerGridView.Rows.Insert(index, LayerGridRows.NewRow(LayerGridView, layer, Images));
        }

        public LayerInfo Row2Layer(DataGridViewRow row)
        {
            return LayerGridRows.ToLayer(row);
        }

        /// <summary>
        /// 表格中当前规则的全部图层
        /// </summary>
        public List<LayerInfo> GetMajorLayers()
        {
            List<LayerInfo> layers = new List<LayerInfo>();
            // The result follows the grid's row order.
            foreach (DataGridViewRow row in LayerGridView.Rows) layers.Add(Row2Layer(row));
            return layers;
        }
    }
}
