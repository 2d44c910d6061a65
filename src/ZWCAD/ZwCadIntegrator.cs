/*
 * Declares a COM interop view of a toolbar object owned by the host application, plus the set of
 * sides it can be docked to. The interface is ComImport, so the runtime supplies no body: a COM
 * object cast to it is queried by the GUID, and each member call goes through that object. A
 * caller reads Count or fetches items through Item, adds buttons or separators at a position, and
 * may then pass a ZcToolbarDockStatus value to Dock, or call Delete.
 */
using System;

#pragma warning disable 618
namespace ZWCAD {
    /// <summary>
    /// The GUID must match the interface the host exposes, or the cast of its object to this type
    /// fails.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.Guid("EC92306B-5A21-11E7-B72E-BC5FF42AC839")]
    [System.Reflection.DefaultMember("Item")]
    public interface IZcadToolbar : System.Collections.IEnumerable {
        /// <summary>
        /// Index is marshaled as a VARIANT, so the host, not this declaration, decides which kinds
        /// of index values it accepts; DefaultMember makes Item the default member for callers that
        /// honour it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(0)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        ZcadToolbarItem Item(
            [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] 
            object Index);
        
        /// <summary>
        /// Read-only, since only a getter is declared.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610743810)]
        int Count { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispId(1610743810)] get; }
        
        /// <summary>
        /// Strings cross the boundary as BSTR in both directions.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610743813)]
        string Name { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispId(1610743813)] 
                      [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] get; 
                      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispId(1610743813)] 
                      [param: System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] set; }
        
        /// <summary>
        /// The setter changes the toolbar's shown state in the host.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610743815)]
        bool Visible { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispId(1610743815)] get; 
                       [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall), System.Runtime.InteropServices.DispId(1610743815)] 
                       [param: System.Runtime.InteropServices.In] set; }
        
        /// <summary>
        /// FlyoutButton is marked Optional, so C# callers may leave it out and Type.Missing is sent
        /// in its place; the other four arguments are required, and the new item's interface is
        /// returned.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(1610743829)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        ZcadToolbarItem AddToolbarButton(
            [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] 
            object Index, 
            [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] 
            string Name, 
            [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] 
            string HelpString, 
            [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] 
            string Macro, 
            [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] 
            object FlyoutButton);
        
        /// <summary>
        /// Inserts a separator at Index and returns it as an item like any other.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(1610743830)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        ZcadToolbarItem AddSeparator(
            [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] 
            object Index);
        
        /// <summary>
        /// The enum is sent as its underlying integer, so Side must be one of the values below.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(1610743831)]
        void Dock(
            [System.Runtime.InteropServices.In]
            ZcToolbarDockStatus Side);
        
        /// <summary>
        /// Calls the host's delete through this interface.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(1610743833)]
        void Delete();
    }

    /// <summary>Define the orientation of the toolbar. The end user can dock the toolbar on the top, 
    ///bottom, left or right side of the workspace or move the toolbar around as a floating toolbar.</summary>
    [System.Runtime.InteropServices.Guid("EC9230CB-5A21-11E7-B72E-BC5FF42AC839")]
    public enum ZcToolbarDockStatus {
        /// <summary>
        /// These explicit numbers are the integers the host receives from Dock, so they must keep
        /// these values.
        /// </summary>
        zcToolbarDockTop = 0,
        zcToolbarDockBottom = 1,
        zcToolbarDockLeft = 2,
        zcToolbarDockRight = 3,
        /// <summary>
        /// The one value that leaves the toolbar undocked rather than attached to a side.
        /// </summary>
        zcToolbarFloating = 4,
    }
}
