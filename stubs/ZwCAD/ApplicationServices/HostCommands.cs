// The host stand-in's own commands and how it starts a plug-in command: a command without
// CommandFlags.UsePickSet starts with the pick set cleared; one without CommandFlags.Session runs
// with its document locked.
using System;
using System.Linq;
using System.Reflection;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Runtime;

namespace ZwCadHost
{
    internal static class HostCommands
    {
        /// <summary>Prepares the active document for the command; gives the lock to release when it ends (or null).</summary>
        internal static IDisposable Begin(MethodInfo method, string name)
        {
            CommandFlags flags = method.GetCustomAttributes(typeof(CommandMethodAttribute), false).Cast<CommandMethodAttribute>()
                .First(a => a.GlobalName.Equals(name, StringComparison.OrdinalIgnoreCase)).Flags;
            Document document = Application.DocumentManager.MdiActiveDocument;
            if (document == null)
                return null;
            if ((flags & CommandFlags.UsePickSet) == 0 || document.Editor.PickSetRead)
                document.Editor.SetImpliedSelection(new ObjectId[0]);
            return (flags & CommandFlags.Session) == 0 ? document.LockDocument() : null;
        }

        /// <summary>Runs one of the stand-in's own commands: SELECT (the pick set for the next command), QSAVE, SAVEAS (to the path on the next line, which becomes the document's name), PURGE,
        /// REGEN, ZOOM (its option, and a window's corners) and AUDIT (its answer) (nothing is drawn or damaged), UCS (its World option),
        /// or a system variable's name, which sets it to the next line (Enter keeps it).</summary>
        internal static bool TryRun(string name)
        {
            Document document = Application.DocumentManager.MdiActiveDocument;
            if (document == null)
                return false;
            switch (name.ToUpperInvariant())
            {
                case "SELECT":
                    document.Editor.SelectPickSet();
                    return true;
                case "QSAVE":
                    new ZWCAD.ZcadDocument(document).Save();
                    return true;
                case "SAVEAS":
                    string path = Host.NextLine();
                    if (!string.IsNullOrEmpty(path))
                    {
                        document.Database.SaveAs(path, DwgVersion.Current);
                        document.Name = document.Database.Filename;
                    }
                    return true;
                case "PURGE":
                    new ZWCAD.ZcadDocument(document).PurgeAll();
                    return true;
                case "REGEN":
                    return true;
                case "ZOOM":
                    string option = Host.NextLine()?.TrimStart('_').ToUpperInvariant();
                    if (option == "W" || option == "WINDOW")
                        Host.NextLine();
                    if (option == "W" || option == "WINDOW" || option != null && option.Contains(","))
                        Host.NextLine();
                    return true;
                case "AUDIT":
                    Host.NextLine();
                    return true;
                case "UCS":
                    if (Host.NextLine()?.TrimStart('_').ToUpperInvariant() == "W")
                        document.Editor.CurrentUserCoordinateSystem = ZwSoft.ZwCAD.Geometry.Matrix3d.Identity;
                    return true;
                default:
                    try
                    {
                        Application.GetSystemVariable(name);
                    }
                    catch (ArgumentException)
                    {
                        return false;
                    }
                    string value = Host.NextLine();
                    if (!string.IsNullOrEmpty(value))
                        Application.SetSystemVariable(name, value);
                    return true;
            }
        }
    }
}
