// Stand-in for the core extension's own entities (audit marks, frame areas, frame fields): plain
// entities of the host stand-in whose public properties are saved with the drawing.
using System;
using System.Collections.Generic;
using System.Linq;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;

namespace MelleRiaExtent
{
    /// <summary>An entity of the extension: a Guid, and the points that bound it.</summary>
    internal abstract class ExtensionEntity : Entity
    {
        public string Guid { get; set; } = "";

        protected abstract IEnumerable<Point3d> Corners { get; }

        protected override IEnumerable<Point3d> ExtentPoints() => Corners;

        protected static double ScaleOf(Matrix3d transform) => Vector3d.XAxis.TransformBy(transform).Length;
    }

    /// <summary>An audit mark: a box, a leader, or a box with a leader, with the mark's text and state.</summary>
    internal sealed class AuditMarkEntity : ExtensionEntity
    {
        public string MarkType { get; set; } = "";
        public string ErrorType { get; set; } = "";
        public string AuditContent { get; set; } = "";
        public string AuditContentResponse { get; set; } = "";
        public string OpinionState { get; set; } = "";
        public string UserName { get; set; } = "";
        public string Date { get; set; } = "";
        public string FlagIndex { get; set; }
        public double Scale { get; set; } = 1;
        public bool IsLead { get; set; }
        public bool IsRect { get; set; }
        public Point3d InsertPt { get; set; }
        public Point3d InsertExtentPt { get; set; }
        public Point3d InsertDiagonalPt { get; set; }
        public Point3d RectMinPt { get; set; }
        public Point3d RectMaxPt { get; set; }

        protected override string DxfName => "GWAUDITMARK";

        protected override IEnumerable<Point3d> Corners =>
            IsRect ? new[] { InsertPt, InsertExtentPt, RectMinPt, RectMaxPt } : new[] { InsertPt, InsertExtentPt, InsertDiagonalPt };

        public override void TransformBy(Matrix3d transform)
        {
            InsertPt = InsertPt.TransformBy(transform);
            InsertExtentPt = InsertExtentPt.TransformBy(transform);
            InsertDiagonalPt = InsertDiagonalPt.TransformBy(transform);
            RectMinPt = RectMinPt.TransformBy(transform);
            RectMaxPt = RectMaxPt.TransformBy(transform);
            Scale *= ScaleOf(transform);
        }
    }

    /// <summary>A frame area: the frame's rectangle from its insert point, with the template data of the frame.</summary>
    internal sealed class FrameAreaEntity : ExtensionEntity
    {
        public Point3d InsertPt { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double Rotation { get; set; }
        public double Scale { get; set; } = 1;
        public string Size { get; set; } = "";
        public string TemplateInfo { get; set; } = "";
        public string AttValues { get; set; } = "";
        public string TemplateName { get; set; } = "";

        protected override string DxfName => "GWFRAMEAREA";

        protected override IEnumerable<Point3d> Corners
        {
            get
            {
                Matrix3d turn = Matrix3d.Rotation(Rotation, Vector3d.ZAxis, InsertPt);
                return new[] { new Vector3d(0, 0, 0), new Vector3d(Width * Scale, 0, 0), new Vector3d(0, Height * Scale, 0), new Vector3d(Width * Scale, Height * Scale, 0) }
                    .Select(v => (InsertPt + v).TransformBy(turn));
            }
        }

        public override void TransformBy(Matrix3d transform)
        {
            Vector3d x = Vector3d.XAxis.TransformBy(transform);
            InsertPt = InsertPt.TransformBy(transform);
            Rotation += Math.Atan2(x.Y, x.X);
            Scale *= x.Length;
        }
    }

    /// <summary>A frame field: a box at an offset (scale 1) from the frame's reference point, with the field's data.</summary>
    internal sealed class FrameAttEntity : ExtensionEntity
    {
        public Point3d BasePt { get; set; }
        public Point3d Offset { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double Scale { get; set; } = 1;
        public string Name { get; set; } = "";
        public string AttInfo { get; set; } = "";

        protected override string DxfName => "GWFRAMEATT";

        protected override IEnumerable<Point3d> Corners
        {
            get
            {
                Point3d min = BasePt + new Vector3d(Offset.X * Scale, Offset.Y * Scale, 0);
                return new[] { min, min + new Vector3d(Width * Scale, Height * Scale, 0) };
            }
        }

        public override void TransformBy(Matrix3d transform)
        {
            BasePt = BasePt.TransformBy(transform);
            Scale *= ScaleOf(transform);
        }
    }
}
