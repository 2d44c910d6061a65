/*
 * Borderless top-most notice window; the caller adds the message, sets its size and position, and
 * wires bt_Close.
 */
using System.Windows.Forms;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 消息提醒窗：调用方放入消息标签、设置大小与位置，bt_Close 关闭
    /// </summary>
    public partial class UserMessageShow : Form
    {
        public UserMessageShow()
        {
            InitializeComponent();
        }
    }
}
