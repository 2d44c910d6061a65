// Stand-in for the host's COM object model (namespace ZWCAD): a button or separator of a toolbar.
namespace ZWCAD
{
    public class ZcadToolbarItem
    {
    }
}
