// Stand-in for the host's COM type library (namespace ZWCAD): the toolbar interface and its dock
// sides as the library itself declares them. src/ZWCAD/ZwCadIntegrator.cs holds the plug-in's
// embedded copy of the same types (marked TypeIdentifier), which a referencing assembly cannot see,
// so the stand-in declares them here and links only src/ZWCAD/IZcadDocuments.cs; the csproj defines
// HOST_TOOLBAR_INTERFACE when it does so.
#if HOST_TOOLBAR_INTERFACE
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;

namespace ZWCAD
{
    [ComImport]
    [Guid("EC92306B-5A21-11E7-B72E-BC5FF42AC839")]
    [DefaultMember("Item")]
    public interface IZcadToolbar : IEnumerable
    {
        [DispId(0)]
        ZcadToolbarItem Item(object Index);

        [DispId(1610743810)]
        int Count { get; }

        [DispId(1610743813)]
        string Name { get; set; }

        [DispId(1610743815)]
        bool Visible { get; set; }

        [DispId(1610743829)]
        ZcadToolbarItem AddToolbarButton(object Index, string Name, string HelpString, string Macro, [Optional] object FlyoutButton);

        [DispId(1610743830)]
        ZcadToolbarItem AddSeparator(object Index);

        [DispId(1610743831)]
        void Dock(ZcToolbarDockStatus Side);

        [DispId(1610743833)]
        void Delete();
    }

    [Guid("EC9230CB-5A21-11E7-B72E-BC5FF42AC839")]
    public enum ZcToolbarDockStatus
    {
        zcToolbarDockTop = 0,
        zcToolbarDockBottom = 1,
        zcToolbarDockLeft = 2,
        zcToolbarDockRight = 3,
        zcToolbarFloating = 4
    }
}
#endif
