/*
 * Fixed dialog whose constructor only builds its read-only multiline details box.
 */
using System.Windows.Forms;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 项目详情
    /// </summary>
    public partial class ProjectDetails : Form
    {
        public ProjectDetails()
        {
            InitializeComponent();
        }
    }
}
