/*
 * Holds process-wide static collections of drawing file names and audit records, which any code in
 * the plug-in can read or change without creating an instance. Only LoadingFileNames has an add
 * helper, and it keeps that list free of duplicates.
 */
using System;
using System.Collections.Generic;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.Interop;
using ZwSoft.ZwCAD.Interop.Common;
namespace MelleRia.Cad.PlugIn
{
    class AuditMarkMgr
    {
        /// <summary>
        /// 待拆分的dwg文件
        /// </summary>
        public static List<string> SpiltingFileNames = new List<string>();
        /// <summary>
        /// 引用了stylePlot文件的dwg文件
        /// </summary>
        public static List<string> LoadingFileNames = new List<string>();
        /// <summary>
        /// 校审记录
        /// </summary>
        public static Dictionary<string,List<string>> AuditRecords = new Dictionary<string,List<string>>();

        public static void AddLoadingFileName(string fileName)
        {
            // Contains compares strings case-sensitively, so two paths that differ only in letter
            // case are both stored.
            if (!LoadingFileNames.Contains(fileName))
            {
                LoadingFileNames.Add(fileName);
            }
            
        }
    }
}
