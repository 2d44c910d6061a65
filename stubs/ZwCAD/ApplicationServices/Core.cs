// Stand-in for the host's ZwSoft.ZwCAD.ApplicationServices.Core namespace: the application as the
// core library sees it, the same one as ApplicationServices.Application.
namespace ZwSoft.ZwCAD.ApplicationServices.Core
{
    public static class Application
    {
        public static DocumentCollection DocumentManager => ApplicationServices.Application.DocumentManager;
    }
}
