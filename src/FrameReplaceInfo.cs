/*
 * A public-field record describing one frame to replace: its old handle, layout, code, name,
 * attributes, size, direction, scale and insertion point.
 */
using System.Collections.Generic;
using MelleRia.Cad.Common;
using Common = MelleRia.Cad.Common;
using MelleRia.Common.Base.DTO;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;

namespace MelleRia.Cad.PlugIn
{
    public class FrameReplaceInfo
    {
        public long OldFrameHandle;
        public string LayoutName;
        public string Code;
        public string Name;
        public string ReplaceType;
        /// <summary>
        /// The attribute list starts empty rather than null.
        /// </summary>
        public List<FrameAttribute> FrameAttlst = new List<FrameAttribute>();
        public bool IsReplace;
        public string Size;
        public string Direction;
        public double Scale;
        public Point3d InsertPt;
    }
}
