/*
 * Merges the attributes of several frame groups into one row per tag and binds those rows to the
 * grid. The constructor merges, then binds. The static merge can also be called on its own.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using MelleRia.Cad.Common;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 批量修改图框属性：所选图框的每个属性标签一行，各图框值相同则显示该值，不同则为 "(多个)"（保持不改）。
    /// 修改后的行即 DgvAttrModify.DataSource（List&lt;BatchModifyAttInfo&gt;）
    /// </summary>
    public partial class BatchAttModifyForm : Form
    {
        public const string MultipleValues = "(多个)";

        public BatchAttModifyForm(string prjId, string wbsId, List<FrameAttributGroup> groups)
        {
            InitializeComponent();
            // This has to follow InitializeComponent, since the grid does not exist before it.
            DgvAttrModify.DataSource = MergeAttributes(groups);
        }

        public static List<BatchModifyAttInfo> MergeAttributes(List<FrameAttributGroup> groups)
        {
            List<BatchModifyAttInfo> infos = new List<BatchModifyAttInfo>();
            foreach (FrameAttributGroup group in groups)
                foreach (FrameAttribute att in group.frameAttlst)
                {
                    // The tag is found by a linear search, and the first value seen for a tag is
                    // kept. For example, values "A", "A", "B" give "A", then "A", then
                    // MultipleValues. A tag stays MultipleValues after that, since any later value
                    // other than MultipleValues differs from it.
                    BatchModifyAttInfo info = infos.Find(x => x.AttributeTag == att.attTag);
                    if (info == null)
                        infos.Add(new BatchModifyAttInfo { AttributeTag = att.attTag, AttributeValue = att.attValue });
                    else if (info.AttributeValue != att.attValue)
                        info.AttributeValue = MultipleValues;
                }
            return infos;
        }
    }
}
