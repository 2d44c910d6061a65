/*
 * Thin wrappers over the active ZwCAD document: running a command synchronously, moving a vector
 * between world and user coordinates, making a blank preview image, and composing a string from a
 * frame block's attribute values. The ZwCAD calls do nothing, or return their input unchanged,
 * when no document is active.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;

namespace MelleRia.Cad.Common
{
    /// <summary>
    /// 宿主命令与坐标系的调用
    /// </summary>
    public static class CppImport
    {
        public enum CoordinateSystem
        {
            WCS,
            UCS,
            DCS
        }

        /// <summary>在当前图纸上立即执行命令，执行完才返回（结果缓冲中的各项依次为命令及其应答）</summary>
        public static void AcedCmd(ResultBuffer rb)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null || rb == null) return;
            // Each TypedValue's Value becomes one command argument, in buffer order; the type
            // codes are dropped.
            doc.Editor.Command(rb.Cast<TypedValue>().Select(v => v.Value).ToArray());
        }

        /// <summary>把向量从一个坐标系换到另一个坐标系（DCS 视同 WCS）</summary>
        public static Vector3d TranslateCoordinates(Vector3d v, CoordinateSystem from, CoordinateSystem to)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (from == to || doc == null) return v;
            // Transforming a vector ignores the matrix's translation, so only the UCS rotation
            // applies; with the UCS turned 90° about Z, UCS (1,0,0) becomes WCS (0,1,0). DCS
            // passes through unchanged because neither branch runs for it.
            Matrix3d ucs = doc.Editor.CurrentUserCoordinateSystem;
            if (from == CoordinateSystem.UCS) v = v.TransformBy(ucs);
            if (to == CoordinateSystem.UCS) v = v.TransformBy(ucs.Inverse());
            return v;
        }
    }

    /// <summary>图纸预览图</summary>
    public static class DwgImage
    {
        /// <summary>图纸的预览图（图纸文件不带预览，为空白图）</summary>
        public static Image ShowDWG(int width, int height, string dwgPath)
        {
            // The size is clamped to at least 1×1 and dwgPath is not read; the caller owns the
            // bitmap.
            var bmp = new Bitmap(Math.Max(width, 1), Math.Max(height, 1));
            using (Graphics g = Graphics.FromImage(bmp)) g.Clear(Color.White);
            return bmp;
        }
    }

    public static class BlockReferenceExtension
    {
        /// <summary>
        /// 由图框属性按配置拼出的值：依次取标签以各键的标准标签开头的非空属性值，每个值后接该键的分隔符，去掉末尾的分隔符
        /// </summary>
        public static string GetDrawingAttValueByConfig(this BlockReference blk, Dictionary<string, string> attParts)
        {
            string ret = string.Empty;
            // The outer loop follows dictionary order, so each key's matching values are appended
            // together; parts {A:"-", B:"_"} with values X and Y give "X-Y_".
            foreach (KeyValuePair<string, string> part in attParts)
                foreach (ObjectId id in blk.AttributeCollection)
                {
                    var att = id.GetObject(OpenMode.ForRead) as AttributeReference;
                    if (att != null && att.Tag.StartsWith(GlobalData.FrameDefaultAttMge.GetStandardLabel(part.Key)) && !string.IsNullOrEmpty(att.TextString))
                        ret += att.TextString + part.Value;
                }
            // Only the first separator that the string ends with is used, and TrimEnd strips any
            // run of that separator's characters, so "X-Y_" becomes "X-Y".
            foreach (string sep in attParts.Values)
                if (sep.Length > 0 && ret.EndsWith(sep))
                    return ret.TrimEnd(sep.ToCharArray());
            return ret;
        }
    }
}
