// Stand-in for the host's ZwSoft.ZwCAD.DatabaseServices.Filters namespace, which the plug-in imports
// but whose clip filters it does not use.
namespace ZwSoft.ZwCAD.DatabaseServices.Filters
{
    public class SpatialFilter : DBObject
    {
    }
}
