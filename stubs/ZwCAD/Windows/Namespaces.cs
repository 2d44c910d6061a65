// Stand-in for the host's ZwSoft.ZwCAD.Windows.Data and Windows.TreeList namespaces. The plug-in
// imports them but calls none of their members; these types only give the namespaces a place.
namespace ZwSoft.ZwCAD.Windows.Data
{
    public static class DataBindings
    {
    }
}

namespace ZwSoft.ZwCAD.Windows.TreeList
{
    public class TreeListNode
    {
    }
}
