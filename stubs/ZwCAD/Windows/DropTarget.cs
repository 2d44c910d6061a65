// Stand-in for the host's ZwSoft.ZwCAD.Windows.DropTarget: what receives data dragged onto the
// drawing (see Application.DoDragDrop).
using System.Windows.Forms;

namespace ZwSoft.ZwCAD.Windows
{
    public abstract class DropTarget
    {
        public virtual void OnDragEnter(DragEventArgs e)
        {
        }

        public virtual void OnDragLeave()
        {
        }

        public virtual void OnDragOver(DragEventArgs e)
        {
        }

        public virtual void OnDrop(DragEventArgs e)
        {
        }
    }
}
