/*
 * Fills the frame manager's two lists from the given type and template lists. Each item shows its
 * name plus ".dwg" and keeps its DTO in the item's Tag for later handlers.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using MelleRia.Common.Base.DTO;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 图框管理：左为图框类型，右为所选类型的图框模板（项的 Tag 为对应 DTO）；右键菜单与定时器的处理由插件挂接
    /// </summary>
    public partial class FrameManageDlg : Form
    {
        public FrameManageDlg(List<FrameManageTypeInfoDTO> frameTypes, List<FrameManageInfoDTO> frames)
        {
            InitializeComponent();
            // Every item added below uses image index 0 of these lists.
            lv_FrameType.SmallImageList = ImageLibrary.BlankImageList(1);
            lv_FrameName.SmallImageList = ImageLibrary.BlankImageList(1);
            foreach (FrameManageTypeInfoDTO type in frameTypes)
                lv_FrameType.Items.Add(new ListViewItem(type.FrameTypeName + ".dwg", 0) { Tag = type });
            // frames may be null, which leaves the template list empty; frameTypes is not checked.
            if (frames != null)
                foreach (FrameManageInfoDTO frame in frames)
                    lv_FrameName.Items.Add(new ListViewItem(frame.TemplateName + ".dwg", 0) { Tag = frame });
        }
    }
}
