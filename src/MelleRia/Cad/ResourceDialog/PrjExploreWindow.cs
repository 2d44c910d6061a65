/*
 * Builds the two drawing lists and gives both one shared small image list, so an item's ImageIndex
 * means the same in either list.
 */
using System.Windows.Forms;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 项目浏览面板的基类：设计区全部图纸列表与个人图纸列表
    /// </summary>
    public partial class PrjExploreWindow : UserControl
    {
        public PrjExploreWindow()
        {
            InitializeComponent();
            DesignWorkFileList.SmallImageList = ImageLibrary.BlankImageList(16);
            PersonWorkFileList.SmallImageList = DesignWorkFileList.SmallImageList;
        }
    }
}
