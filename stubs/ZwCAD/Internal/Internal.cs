// Stand-in for the host's ZwSoft.ZwCAD.Internal namespace. The plug-in imports it but calls none of
// its members; this type only gives the namespace a place.
namespace ZwSoft.ZwCAD.Internal
{
    public static class Utils
    {
    }
}
