/*
 * Declares the batch frame-replacement dialog, adding a frame-file list and four flags read live
 * from its checkboxes, defaulting to standard-attribute detection across all layouts.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 批量替换图框：识别方式、图纸列表、图框表（布局、图号、图名、幅面、是否替换、新图框）、进度
    /// （由 BatchReplaceFrameManage 填充和处理）
    /// </summary>
    public partial class BatchReplaceFrame : Form
    {
        /// <summary>所选图框类型下可用的图框文件名</summary>
        public List<string> m_UseFrames = new List<string>();

        public BatchReplaceFrame()
        {
            // Creates the checkboxes that the flag properties read on every access, so the flags
            // never hold a stale copy.
            InitializeComponent();
        }

        /// <summary>识别带标准属性的图框</summary>
        public bool m_StandardAttMode { get { return ck_StandardAtt.Checked; } }
        /// <summary>识别属性块图框</summary>
        public bool m_AttBlockMode { get { return ck_AttBlock.Checked; } }
        /// <summary>识别由线条组成的散图框</summary>
        public bool m_BulkMode { get { return ck_Bulk.Checked; } }
        /// <summary>处理所有布局（否则只处理当前空间）</summary>
        public bool m_AllLayout { get { return ck_AllLayout.Checked; } }
    }
}
