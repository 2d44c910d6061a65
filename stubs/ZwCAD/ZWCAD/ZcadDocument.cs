// Stand-in for the host's COM object model (namespace ZWCAD): a drawing as the COM model sees it.
namespace ZWCAD
{
    public class ZcadDocument
    {
    }
}
