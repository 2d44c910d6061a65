// Stand-in for the host's ZwSoft.ZwCAD.Interop and Interop.Common namespaces (its typed COM
// interfaces). The plug-in imports them but calls none of their members (it uses namespace ZWCAD);
// these types only give the namespaces a place.
namespace ZwSoft.ZwCAD.Interop
{
    public interface IZcadApplication
    {
    }
}

namespace ZwSoft.ZwCAD.Interop.Common
{
    public interface IZcadEntity
    {
    }
}
