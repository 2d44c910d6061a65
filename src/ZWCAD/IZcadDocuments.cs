using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;

namespace ZWCAD
{
    /// <summary>
    /// ZWCAD文档集合。
    /// </summary> 
    [ComImport]
    [Guid("EC9230A9-5A21-11E7-B72E-BC5FF42AC839")]
    [DefaultMember("Item")]
    public interface IZcadDocuments : IEnumerable
    {
        // Retrieves a document by index (0 based).
        [DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ZcadDocument Item([In][MarshalAs(UnmanagedType.Struct)]object Index);
        // Opens a document and returns it.
        [DispId(0x60020005)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ZcadDocument Open([In, MarshalAs(UnmanagedType.BStr)] string File, [In, MarshalAs(UnmanagedType.Struct), Optional] object ReadOnly, [In, MarshalAs(UnmanagedType.Struct), Optional] object Password);

    }
}
