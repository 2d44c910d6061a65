// Stand-in for the host's entities (ZwSoft.ZwCAD.DatabaseServices): their properties, extents worked
// out from their geometry (texts by a simple width estimate), transforms and copies. Not a geometry
// kernel: only what the plug-in asks of them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using ZwSoft.ZwCAD.Colors;
using ZwSoft.ZwCAD.Geometry;

namespace ZwSoft.ZwCAD.DatabaseServices
{
    /// <summary>
    /// Gives each entity kind its properties and a plan-view geometry just rich enough for extents,
    /// transforms, intersections and explosion. Extents come from CollectPoints, which each kind
    /// feeds through ExtentPoints; a block reference recurses into its definition with its
    /// BlockTransform composed onto the caller's, so nested inserts land correctly, while its
    /// attribute references, already in place, take only the outer transform. Polylines, point-list
    /// curves and block references also read and write their own data in the drawing file, with
    /// block names resolved only after the whole file is read.
    /// </summary>
    public abstract class Entity : DBObject
    {
        public string Layer { get; set; } = "0";
        public Color Color { get; set; } = Color.FromColorIndex(ColorMethod.ByLayer, 256);
        public string Linetype { get; set; } = "ByLayer";
        public LineWeight LineWeight { get; set; } = LineWeight.ByLayer;
        public bool Visible { get; set; } = true;

        [XmlIgnore]
        public int ColorIndex
        {
            get { return Color.ColorIndex; }
            set { Color = Color.FromColorIndex(ColorMethod.ByAci, (short)value); }
        }

        /// <summary>
        /// Layer, linetype and text style are kept by name and their ids looked up on every read,
        /// so renaming a table record leaves the entity on a name that no longer exists, whereas
        /// the host stores the record's id and the entity follows the rename.
        /// </summary>
        [XmlIgnore]
        public ObjectId LayerId
        {
            get { return Database?.Layers.Find(Layer)?.ObjectId ?? ObjectId.Null; }
            set { Layer = ((SymbolTableRecord)value.Target).Name; }
        }

        [XmlIgnore]
        public ObjectId LinetypeId
        {
            get { return Database?.Linetypes.Find(Linetype)?.ObjectId ?? ObjectId.Null; }
            set { Linetype = ((SymbolTableRecord)value.Target).Name; }
        }

        public ObjectId BlockId => OwnerId;

        private static readonly Dictionary<Type, string> s_dxfNames = new Dictionary<Type, string>
        {
            { typeof(DBPoint), "POINT" }, { typeof(Polyline), "LWPOLYLINE" }, { typeof(Polyline2d), "POLYLINE" }, { typeof(Polyline3d), "POLYLINE" },
            { typeof(DBText), "TEXT" }, { typeof(AttributeDefinition), "ATTDEF" }, { typeof(AttributeReference), "ATTRIB" },
            { typeof(BlockReference), "INSERT" }, { typeof(Table), "ACAD_TABLE" }, { typeof(RasterImage), "IMAGE" }, { typeof(AlignedDimension), "DIMENSION" }
        };

        /// <summary>The entity's kind as a selection filter names it (DXF group 0), e.g. LINE, TEXT, INSERT.</summary>
        protected internal virtual string DxfName
        {
            get
            {
                string name;
                return s_dxfNames.TryGetValue(GetType(), out name) ? name : GetType().Name.ToUpperInvariant();
            }
        }

        public string BlockName => (OwnerId.Target as BlockTableRecord)?.Name ?? "";

        public void SetLayerId(ObjectId newValue, bool doSubents) => LayerId = newValue;

        public void SetDatabaseDefaults() => SetDatabaseDefaults(Database ?? HostApplicationServices.WorkingDatabase);

        /// <summary>
        /// Color, linetype and lineweight are always set to ByLayer here and only the layer comes
        /// from the drawing, while the host takes the current color, linetype, lineweight and
        /// linetype scale from the database's settings.
        /// </summary>
        public virtual void SetDatabaseDefaults(Database db)
        {
            Layer = ((SymbolTableRecord)db.Clayer.Target).Name;
            Color = Color.FromColorIndex(ColorMethod.ByLayer, 256);
            Linetype = "ByLayer";
            LineWeight = LineWeight.ByLayer;
        }

        /// <summary>The box around the entity; throws when the entity has none.</summary>
        public Extents3d GeometricExtents
        {
            get
            {
                var points = new List<Point3d>();
                CollectPoints(points, Matrix3d.Identity);
                // This raises InvalidOperationException with the error name as its message, not
                // the host's runtime exception carrying an ErrorStatus, so code that catches the
                // host's exception type misses it; Explode and IntersectWith throw the same way.
                if (points.Count == 0)
                    throw new InvalidOperationException("eInvalidExtents");
                var extents = new Extents3d();
                foreach (Point3d point in points)
                    extents.AddPoint(point);
                return extents;
            }
        }

        internal bool HasExtents
        {
            get
            {
                var points = new List<Point3d>();
                CollectPoints(points, Matrix3d.Identity);
                return points.Count > 0;
            }
        }

        /// <summary>Adds the points whose box is the entity's extents, transformed.</summary>
        internal virtual void CollectPoints(List<Point3d> points, Matrix3d transform) =>
            points.AddRange(ExtentPoints().Select(p => p.TransformBy(transform)));

        protected internal virtual IEnumerable<Point3d> ExtentPoints() => Enumerable.Empty<Point3d>();

        public abstract void TransformBy(Matrix3d transform);

        public Entity GetTransformedCopy(Matrix3d transform)
        {
            var copy = (Entity)Clone();
            copy.TransformBy(transform);
            return copy;
        }

        /// <summary>
        /// Every kind but Polyline and BlockReference throws here, including MText and dimensions,
        /// which the host breaks into simpler entities.
        /// </summary>
        public virtual void Explode(DBObjectCollection entitySet) => throw new InvalidOperationException("eNotApplicable");

        /// <summary>Straight segments of the entity for intersections; null when it has none.</summary>
        internal virtual IEnumerable<Point3d[]> Segments() => null;

        /// <summary>Adds the points where the straight segments of the two entities cross (in plan).</summary>
        public void IntersectWith(Entity entityPointer, Intersect intersectType, Point3dCollection points, IntPtr thisGraphicSystemMarker, IntPtr otherGraphicSystemMarker)
        {
            // intersectType and both markers are ignored: only straight segments are tested,
            // always clipped to both entities and crossed in the XY plane, and parallel or
            // overlapping pairs add nothing; the host can extend either operand and handles arcs
            // and circles, which throw here.
            IEnumerable<Point3d[]> mine = Segments(), others = entityPointer.Segments();
            if (mine == null || others == null)
                throw new InvalidOperationException("eNotImplementedYet");
            foreach (Point3d[] a in mine)
                foreach (Point3d[] b in others)
                {
                    Vector3d r = a[1] - a[0], s = b[1] - b[0], q = b[0] - a[0];
                    double d = r.X * s.Y - r.Y * s.X;
                    if (Math.Abs(d) < 1e-12)
                        continue;
                    double t = (q.X * s.Y - q.Y * s.X) / d, u = (q.X * r.Y - q.Y * r.X) / d;
                    if (t >= -1e-9 && t <= 1 + 1e-9 && u >= -1e-9 && u <= 1 + 1e-9)
                        points.Add(a[0] + new Vector3d(r.X * t, r.Y * t, r.Z * t));
                }
        }

        internal static double AngleOf(Matrix3d transform)
        {
            Vector3d x = Vector3d.XAxis.TransformBy(transform);
            return Math.Atan2(x.Y, x.X);
        }

        internal static double ScaleOf(Matrix3d transform) => Vector3d.XAxis.TransformBy(transform).Length;

        internal static Point3d Polar(Point3d center, double angle, double distance) =>
            new Point3d(center.X + distance * Math.Cos(angle), center.Y + distance * Math.Sin(angle), center.Z);

        internal static double NormalAngle(double angle)
        {
            angle %= 2 * Math.PI;
            return angle < 0 ? angle + 2 * Math.PI : angle;
        }
    }

    public abstract class Curve : Entity
    {
    }

    public class Line : Curve
    {
        public Line()
        {
        }

        public Line(Point3d pointer1, Point3d pointer2)
        {
            StartPoint = pointer1;
            EndPoint = pointer2;
        }

        public Point3d StartPoint { get; set; }
        public Point3d EndPoint { get; set; }
        public Vector3d Normal { get; set; } = Vector3d.ZAxis;
        public double Thickness { get; set; }
        public Vector3d Delta => EndPoint - StartPoint;
        public double Length => Delta.Length;
        public double Angle => NormalAngle(Math.Atan2(Delta.Y, Delta.X));

        protected internal override IEnumerable<Point3d> ExtentPoints() => new[] { StartPoint, EndPoint };

        internal override IEnumerable<Point3d[]> Segments() => new[] { new[] { StartPoint, EndPoint } };

        public override void TransformBy(Matrix3d transform)
        {
            StartPoint = StartPoint.TransformBy(transform);
            EndPoint = EndPoint.TransformBy(transform);
        }
    }

    public class Circle : Curve
    {
        public Circle()
        {
        }

        public Circle(Point3d center, Vector3d normal, double radius)
        {
            Center = center;
            Normal = normal;
            Radius = radius;
        }

        public Point3d Center { get; set; }
        public double Radius { get; set; }
        public Vector3d Normal { get; set; } = Vector3d.ZAxis;

        protected internal override IEnumerable<Point3d> ExtentPoints() =>
            Enumerable.Range(0, 4).Select(i => Polar(Center, i * Math.PI / 2, Radius));

        public override void TransformBy(Matrix3d transform)
        {
            Center = Center.TransformBy(transform);
            Radius *= ScaleOf(transform);
        }
    }

    public class Arc : Curve
    {
        public Arc()
        {
        }

        public Arc(Point3d center, double radius, double startAngle, double endAngle)
        {
            Center = center;
            Radius = radius;
            StartAngle = startAngle;
            EndAngle = endAngle;
        }

        public Point3d Center { get; set; }
        public double Radius { get; set; }
        public double StartAngle { get; set; }
        public double EndAngle { get; set; }
        public Vector3d Normal { get; set; } = Vector3d.ZAxis;

        protected internal override IEnumerable<Point3d> ExtentPoints()
        {
            double start = NormalAngle(StartAngle), sweep = NormalAngle(EndAngle - StartAngle);
            yield return Polar(Center, StartAngle, Radius);
            yield return Polar(Center, EndAngle, Radius);
            for (int i = 0; i < 4; i++)
                if (NormalAngle(i * Math.PI / 2 - start) <= sweep)
                    yield return Polar(Center, i * Math.PI / 2, Radius);
        }

        public override void TransformBy(Matrix3d transform)
        {
            double turn = AngleOf(transform);
            Center = Center.TransformBy(transform);
            Radius *= ScaleOf(transform);
            StartAngle = NormalAngle(StartAngle + turn);
            EndAngle = NormalAngle(EndAngle + turn);
        }
    }

    public class Ellipse : Curve
    {
        public Point3d Center { get; set; }
        public Vector3d MajorAxis { get; set; } = Vector3d.XAxis;
        public double RadiusRatio { get; set; } = 1;
        public double StartAngle { get; set; }
        public double EndAngle { get; set; } = 2 * Math.PI;
        public Vector3d Normal { get; set; } = Vector3d.ZAxis;

        protected internal override IEnumerable<Point3d> ExtentPoints()
        {
            Vector3d minor = Normal.CrossProduct(MajorAxis) * RadiusRatio;
            for (int i = 0; i <= 72; i++)
            {
                double t = StartAngle + (EndAngle - StartAngle) * i / 72;
                yield return Center + MajorAxis * Math.Cos(t) + minor * Math.Sin(t);
            }
        }

        /// <summary>
        /// Only the center and major axis move; RadiusRatio, Normal and the parameter range stay,
        /// so the result matches the host only for moves, rotations about Z and uniform scales.
        /// </summary>
        public override void TransformBy(Matrix3d transform)
        {
            Center = Center.TransformBy(transform);
            MajorAxis = MajorAxis.TransformBy(transform);
        }
    }

    public class Xline : Curve
    {
        public Point3d BasePoint { get; set; }
        public Vector3d UnitDir { get; set; } = Vector3d.XAxis;

        public override void TransformBy(Matrix3d transform)
        {
            BasePoint = BasePoint.TransformBy(transform);
            UnitDir = UnitDir.TransformBy(transform).GetNormal();
        }
    }

    public class DBPoint : Entity
    {
        public DBPoint()
        {
        }

        public DBPoint(Point3d position)
        {
            Position = position;
        }

        public Point3d Position { get; set; }

        protected internal override IEnumerable<Point3d> ExtentPoints() => new[] { Position };

        public override void TransformBy(Matrix3d transform) => Position = Position.TransformBy(transform);
    }

    /// <summary>A curve through a list of 3D points (the stand-in keeps splines and old-style polylines so).</summary>
    public abstract class PointListCurve : Curve
    {
        private List<Point3d> m_points = new List<Point3d>();

        public bool Closed { get; set; }

        internal List<Point3d> Points => m_points;

        protected internal override IEnumerable<Point3d> ExtentPoints() => m_points;

        internal override IEnumerable<Point3d[]> Segments() =>
            m_points.Zip(m_points.Skip(1).Concat(Closed ? m_points.Take(1) : Enumerable.Empty<Point3d>()), (a, b) => new[] { a, b });

        public override void TransformBy(Matrix3d transform) => m_points = m_points.Select(p => p.TransformBy(transform)).ToList();

        internal override void WriteData(XElement element, DrawingFile file) =>
            element.Add(m_points.Select(p => new XElement("Vertex", new XAttribute("Point", DrawingFile.Format(p)))));

        internal override bool ReadData(XElement child, DrawingFile file)
        {
            if (child.Name != "Vertex")
                return false;
            m_points.Add((Point3d)DrawingFile.Parse(typeof(Point3d), (string)child.Attribute("Point")));
            return true;
        }
    }

    public class Spline : PointListCurve { }
    public class Polyline2d : PointListCurve { }
    public class Polyline3d : PointListCurve { }

    /// <summary>A lightweight polyline: 2D vertices with bulges and widths at an elevation.</summary>
    public class Polyline : Curve
    {
        private struct Vertex
        {
            public Point2d Point;
            public double Bulge, StartWidth, EndWidth;
        }

        private List<Vertex> m_vertices = new List<Vertex>();

        public Polyline()
        {
        }

        public Polyline(int vertices)
        {
        }

        public bool Closed { get; set; }
        public double Elevation { get; set; }
        public Vector3d Normal { get; set; } = Vector3d.ZAxis;
        public double Thickness { get; set; }
        public int NumberOfVertices => m_vertices.Count;

        [XmlIgnore]
        public double ConstantWidth
        {
            get { return m_vertices.Count == 0 ? 0 : m_vertices[0].StartWidth; }
            set { m_vertices = m_vertices.Select(v => new Vertex { Point = v.Point, Bulge = v.Bulge, StartWidth = value, EndWidth = value }).ToList(); }
        }

        public void AddVertexAt(int index, Point2d pt, double bulge, double startWidth, double endWidth) =>
            m_vertices.Insert(index, new Vertex { Point = pt, Bulge = bulge, StartWidth = startWidth, EndWidth = endWidth });

        public Point2d GetPoint2dAt(int index) => m_vertices[index].Point;

        private Point3d GetPoint3dAt(int index) => new Point3d(m_vertices[index].Point.X, m_vertices[index].Point.Y, Elevation);

        public SegmentType GetSegmentType(int index)
        {
            if (index >= m_vertices.Count - (Closed ? 0 : 1))
                return m_vertices.Count == 1 ? SegmentType.Point : SegmentType.Empty;
            if (m_vertices[index].Point.IsEqualTo(m_vertices[(index + 1) % m_vertices.Count].Point))
                return SegmentType.Coincident;
            return m_vertices[index].Bulge == 0 ? SegmentType.Line : SegmentType.Arc;
        }

        protected internal override IEnumerable<Point3d> ExtentPoints()
        {
            for (int i = 0; i < m_vertices.Count; i++)
            {
                yield return GetPoint3dAt(i);
                if (GetSegmentType(i) != SegmentType.Arc)
                    continue;
                Point3d a = GetPoint3dAt(i), b = GetPoint3dAt((i + 1) % m_vertices.Count);
                Vector3d chord = b - a;
                double sagitta = m_vertices[i].Bulge / 2;
                // Only the arc's midpoint is added, the chord's middle pushed sideways by bulge/2
                // times the chord length (bulge 1 on a chord of 10 puts it 5 off the chord), so an
                // arc swelling past these points gives a smaller box than the host's.
                yield return a + chord / 2 + new Vector3d(chord.Y * sagitta, -chord.X * sagitta, 0);
            }
        }

        internal override IEnumerable<Point3d[]> Segments()
        {
            int count = Closed ? m_vertices.Count : m_vertices.Count - 1;
            for (int i = 0; i < count; i++)
                yield return new[] { GetPoint3dAt(i), GetPoint3dAt((i + 1) % m_vertices.Count) };
        }

        public override void TransformBy(Matrix3d transform)
        {
            double scale = ScaleOf(transform);
            bool mirror = Vector3d.XAxis.TransformBy(transform).CrossProduct(Vector3d.YAxis.TransformBy(transform)).Z < 0;
            m_vertices = m_vertices.Select(v =>
            {
                Point3d p = new Point3d(v.Point.X, v.Point.Y, Elevation).TransformBy(transform);
                return new Vertex { Point = new Point2d(p.X, p.Y), Bulge = mirror ? -v.Bulge : v.Bulge, StartWidth = v.StartWidth * scale, EndWidth = v.EndWidth * scale };
            }).ToList();
            Elevation = new Point3d(0, 0, Elevation).TransformBy(transform).Z;
        }

        /// <summary>
        /// Every segment, bulged ones included, becomes a straight Line between its vertices and
        /// widths are dropped; the host gives Arc entities for bulged segments.
        /// </summary>
        public override void Explode(DBObjectCollection entitySet)
        {
            foreach (Point3d[] segment in Segments())
            {
                var line = new Line(segment[0], segment[1]) { Layer = Layer, Color = Color, Linetype = Linetype, LineWeight = LineWeight };
                entitySet.Add(line);
            }
        }

        internal override void WriteData(XElement element, DrawingFile file) =>
            element.Add(m_vertices.Select(v => new XElement("Vertex", new XAttribute("Point", DrawingFile.Format(v.Point)),
                new XAttribute("Bulge", DrawingFile.Format(v.Bulge)), new XAttribute("StartWidth", DrawingFile.Format(v.StartWidth)),
                new XAttribute("EndWidth", DrawingFile.Format(v.EndWidth)))));

        internal override bool ReadData(XElement child, DrawingFile file)
        {
            if (child.Name != "Vertex")
                return false;
            Func<string, double> number = name => (double)DrawingFile.Parse(typeof(double), (string)child.Attribute(name) ?? "0");
            AddVertexAt(m_vertices.Count, (Point2d)DrawingFile.Parse(typeof(Point2d), (string)child.Attribute("Point")),
                number("Bulge"), number("StartWidth"), number("EndWidth"));
            return true;
        }
    }

    /// <summary>Single-line text; its box is estimated from the height, the width factor and the characters.</summary>
    public class DBText : Entity
    {
        public string TextString { get; set; } = "";
        public Point3d Position { get; set; }
        public Point3d AlignmentPoint { get; set; }
        public double Height { get; set; } = 2.5;
        public double WidthFactor { get; set; } = 1;
        public double Rotation { get; set; }
        public double Thickness { get; set; }
        public Vector3d Normal { get; set; } = Vector3d.ZAxis;
        public TextHorizontalMode HorizontalMode { get; set; }
        public TextVerticalMode VerticalMode { get; set; }
        public string TextStyleName { get; set; } = "Standard";

        [XmlIgnore]
        public ObjectId TextStyleId
        {
            get { return Database?.TextStyles.Find(TextStyleName)?.ObjectId ?? ObjectId.Null; }
            set { TextStyleName = ((SymbolTableRecord)value.Target).Name; }
        }

        private bool IsDefaultAlignment => HorizontalMode == TextHorizontalMode.TextLeft && VerticalMode == TextVerticalMode.TextBase;

        public override void SetDatabaseDefaults(Database db)
        {
            base.SetDatabaseDefaults(db);
            TextStyleName = ((SymbolTableRecord)db.Textstyle.Target).Name;
        }

        /// <summary>
        /// The host measures text with its font; here each character counts 0.7 of the height, or a
        /// full height from code point 0x2E80 up, so "AB" at height 2.5 is 3.5 wide.
        /// </summary>
        internal static double EstimateWidth(string text, double height) =>
            (text ?? "").Sum(c => c >= 0x2E80 ? 1.0 : 0.7) * height;

        /// <summary>The left end of the base line, from the alignment point when the text is not left-aligned.</summary>
        private Point3d BasePoint
        {
            get
            {
                if (IsDefaultAlignment || HorizontalMode == TextHorizontalMode.TextAlign || HorizontalMode == TextHorizontalMode.TextFit)
                    return Position;
                double width = EstimateWidth(TextString, Height) * WidthFactor;
                double dx = HorizontalMode == TextHorizontalMode.TextRight ? width : HorizontalMode == TextHorizontalMode.TextLeft ? 0 : width / 2;
                double dy = VerticalMode == TextVerticalMode.TextTop ? Height
                    : VerticalMode == TextVerticalMode.TextVerticalMid || HorizontalMode == TextHorizontalMode.TextMid ? Height / 2 : 0;
                return AlignmentPoint - new Vector3d(dx, dy, 0).TransformBy(Matrix3d.Rotation(Rotation, Vector3d.ZAxis, Point3d.Origin));
            }
        }

        /// <summary>
        /// alignmentDb is ignored and Position comes from the width estimate: right-aligned "AB" of
        /// height 2.5, unrotated, with AlignmentPoint (10,0) gets Position (6.5,0), which the
        /// host's font metrics would place differently.
        /// </summary>
        public void AdjustAlignment(Database alignmentDb) => Position = BasePoint;

        protected internal override IEnumerable<Point3d> ExtentPoints()
        {
            double width = EstimateWidth(TextString, Height) * WidthFactor;
            Matrix3d place = Matrix3d.Displacement(BasePoint.GetAsVector()) * Matrix3d.Rotation(Rotation, Vector3d.ZAxis, Point3d.Origin);
            return new[] { new Point3d(0, 0, 0), new Point3d(width, 0, 0), new Point3d(width, Height, 0), new Point3d(0, Height, 0) }
                .Select(p => p.TransformBy(place));
        }

        public override void TransformBy(Matrix3d transform)
        {
            Position = Position.TransformBy(transform);
            AlignmentPoint = AlignmentPoint.TransformBy(transform);
            Height *= Vector3d.YAxis.TransformBy(Matrix3d.Rotation(Rotation, Vector3d.ZAxis, Point3d.Origin)).TransformBy(transform).Length;
            Rotation = NormalAngle(Rotation + AngleOf(transform));
        }

        /// <summary>Copies the text properties (and the entity's) of the other text.</summary>
        internal void CopyTextFrom(DBText other)
        {
            foreach (var property in typeof(DBText).GetProperties().Where(p => p.CanWrite && p.GetSetMethod() != null
                && (p.DeclaringType == typeof(DBText) || p.DeclaringType == typeof(Entity)) && !Attribute.IsDefined(p, typeof(XmlIgnoreAttribute))))
                property.SetValue(this, property.GetValue(other));
        }
    }

    public class AttributeDefinition : DBText
    {
        public string Tag { get; set; } = "";
        public string Prompt { get; set; } = "";
        public bool Invisible { get; set; }
        public bool Constant { get; set; }
    }

    public class AttributeReference : DBText
    {
        public string Tag { get; set; } = "";
        public bool Invisible { get; set; }

        /// <summary>Takes the definition's text, tag and properties, placed by the block reference's transform.</summary>
        public void SetAttributeFromBlock(AttributeDefinition attDef, Matrix3d blockTransform)
        {
            CopyTextFrom(attDef);
            Tag = attDef.Tag;
            Invisible = attDef.Invisible;
            TransformBy(blockTransform);
        }
    }

    public class MText : Entity
    {
        public string Contents { get; set; } = "";
        public Point3d Location { get; set; }
        public double TextHeight { get; set; } = 2.5;
        public double Width { get; set; }
        public double Rotation { get; set; }
        public AttachmentPoint Attachment { get; set; } = AttachmentPoint.TopLeft;
        public Vector3d Normal { get; set; } = Vector3d.ZAxis;
        public string TextStyleName { get; set; } = "Standard";

        [XmlIgnore]
        public ObjectId TextStyleId
        {
            get { return Database?.TextStyles.Find(TextStyleName)?.ObjectId ?? ObjectId.Null; }
            set { TextStyleName = ((SymbolTableRecord)value.Target).Name; }
        }

        /// <summary>The contents without format codes; paragraphs become new lines.</summary>
        public string Text => System.Text.RegularExpressions.Regex.Replace(
            System.Text.RegularExpressions.Regex.Replace(Contents.Replace("\\P", "\n"), @"\\[A-Za-z][^;\\{}]*;", ""), @"[{}]", "");

        private string[] Lines => Text.Split('\n');


        public override void SetDatabaseDefaults(Database db)
        {
            base.SetDatabaseDefaults(db);
            TextStyleName = ((SymbolTableRecord)db.Textstyle.Target).Name;
        }

        protected internal override IEnumerable<Point3d> ExtentPoints()
        {
            // The box is estimated, not measured as the host does: width is the larger of Width
            // and the widest line's estimate, and each extra line adds 1.667 heights, so three
            // lines at 2.5 stand 10.835 tall; the attachment's column and row shift it,
            // MiddleCenter centring it on Location.
            double w = Math.Max(Width, Lines.Max(l => DBText.EstimateWidth(l, TextHeight))), h = TextHeight * (1 + (Lines.Length - 1) * 1.667);
            int column = ((int)Attachment - 1) % 3, row = ((int)Attachment - 1) / 3;
            double left = -w * column / 2, top = h * row / 2;
            Matrix3d place = Matrix3d.Displacement(Location.GetAsVector()) * Matrix3d.Rotation(Rotation, Vector3d.ZAxis, Point3d.Origin);
            return new[] { new Point3d(left, top, 0), new Point3d(left + w, top, 0), new Point3d(left + w, top - h, 0), new Point3d(left, top - h, 0) }
                .Select(p => p.TransformBy(place));
        }

        public override void TransformBy(Matrix3d transform)
        {
            double scale = ScaleOf(transform);
            Location = Location.TransformBy(transform);
            TextHeight *= scale;
            Width *= scale;
            Rotation = NormalAngle(Rotation + AngleOf(transform));
        }
    }

    /// <summary>The attribute references of a block reference, by id.</summary>
    public class AttributeCollection : IEnumerable<ObjectId>
    {
        private readonly BlockReference m_owner;

        internal AttributeCollection(BlockReference owner)
        {
            m_owner = owner;
        }

        private IEnumerable<ObjectId> Live => m_owner.AttributeIds.Where(id => id.IsValid && !id.IsErased);

        public int Count => Live.Count();

        public ObjectId this[int index] => Live.ElementAt(index);

        public ObjectId AppendAttribute(AttributeReference attributeToAdd)
        {
            m_owner.UpgradeOpen();
            ObjectId id = m_owner.Database.AddObject(attributeToAdd, m_owner.ObjectId);
            m_owner.AttributeIds.Add(id);
            return id;
        }

        public IEnumerator<ObjectId> GetEnumerator() => Live.ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>An insert of a block: its definition placed by position, rotation and scale, with its attributes.</summary>
    public class BlockReference : Entity
    {
        private List<ObjectId> m_attributes = new List<ObjectId>();

        internal BlockReference()
        {
        }

        public BlockReference(Point3d position, ObjectId blockTableRecord)
        {
            Position = position;
            BlockTableRecord = blockTableRecord;
        }

        public Point3d Position { get; set; }
        public double Rotation { get; set; }
        public Scale3d ScaleFactors { get; set; } = new Scale3d(1, 1, 1);
        public Vector3d Normal { get; set; } = Vector3d.ZAxis;
        [XmlIgnore] public ObjectId BlockTableRecord { get; set; }
        public string Name => (BlockTableRecord.Target as BlockTableRecord)?.Name ?? "";
        public AttributeCollection AttributeCollection => new AttributeCollection(this);
        internal List<ObjectId> AttributeIds => m_attributes;

        private BlockTableRecord Definition => BlockTableRecord.Target as BlockTableRecord;

        public Matrix3d BlockTransform
        {
            get
            {
                Scale3d s = ScaleFactors;
                Point3d origin = Definition?.Origin ?? Point3d.Origin;
                return Matrix3d.Displacement(Position.GetAsVector()) * Matrix3d.Rotation(Rotation, Normal, Point3d.Origin)
                    * new Matrix3d(new double[] { s.X, 0, 0, 0, 0, s.Y, 0, 0, 0, 0, s.Z, 0, 0, 0, 0, 1 })
                    * Matrix3d.Displacement(Point3d.Origin - origin);
            }
        }

        internal override void CollectPoints(List<Point3d> points, Matrix3d transform)
        {
            Matrix3d inner = transform * BlockTransform;
            if (Definition != null)
                foreach (ObjectId id in Definition)
                    if (id.Target is Entity entity && entity.Visible && !(entity is AttributeDefinition))
                        entity.CollectPoints(points, inner);
            foreach (ObjectId id in AttributeCollection)
                if (id.Target is AttributeReference attribute && !attribute.Invisible)
                    attribute.CollectPoints(points, transform);
        }

        /// <summary>The definition's box taken in the block's own axes, then placed.</summary>
        public Extents3d GeometryExtentsBestFit()
        {
            var points = new List<Point3d>();
            var extents = new Extents3d();
            CollectPoints(points, BlockTransform.Inverse());
            foreach (Point3d point in points)
                extents.AddPoint(point);
            extents.TransformBy(BlockTransform);
            return extents;
        }

        public override void TransformBy(Matrix3d transform)
        {
            Matrix3d after = transform * BlockTransform;
            Vector3d x = Vector3d.XAxis.TransformBy(after), y = Vector3d.YAxis.TransformBy(after), z = Vector3d.ZAxis.TransformBy(after);
            Position = Position.TransformBy(transform);
            Rotation = NormalAngle(Math.Atan2(x.Y, x.X));
            ScaleFactors = new Scale3d(x.Length, x.CrossProduct(y).Z < 0 ? -y.Length : y.Length, z.Length);
            foreach (ObjectId id in AttributeCollection)
                ((Entity)id.Target).TransformBy(transform);
        }

        /// <summary>Copies of the definition's entities placed as this reference places them.</summary>
        public override void Explode(DBObjectCollection entitySet)
        {
            foreach (ObjectId id in Definition)
                if (id.Target is Entity entity)
                    entitySet.Add(entity.GetTransformedCopy(BlockTransform));
        }

        public override object Clone()
        {
            var copy = (BlockReference)base.Clone();
            copy.m_attributes = new List<ObjectId>();
            return copy;
        }

        internal override void WriteData(XElement element, DrawingFile file)
        {
            element.SetAttributeValue("Name", Name);
            foreach (ObjectId id in AttributeCollection)
                element.Add(file.Write(id.Target));
        }

        internal override bool ReadData(XElement child, DrawingFile file)
        {
            DBObject attribute = file.Read(child, ObjectId);
            if (attribute == null)
                return false;
            m_attributes.Add(attribute.ObjectId);
            return true;
        }

        internal override void ReadAttributes(XElement element, DrawingFile file)
        {
            string name = (string)element.Attribute("Name");
            file.Later(() => BlockTableRecord = Database.Blocks.Find(name)?.ObjectId ?? ObjectId.Null);
        }
    }

    public class Table : BlockReference { }

    public class TableCell { }

    public class RasterImageDef : DBObject
    {
        public string SourceFileName { get; set; } = "";
        public bool IsLoaded { get; private set; }
        public bool ImageModified { get; set; }
        public Unit ResolutionUnits { get; set; }

        /// <summary>Loads the image: it is loaded when its file exists.</summary>
        public void Load() => IsLoaded = System.IO.File.Exists(SourceFileName);

        public static ObjectId GetImageDictionary(Database database) =>
            database.NamedObjects.Contains("ACAD_IMAGE_DICT") ? database.NamedObjects.GetAt("ACAD_IMAGE_DICT") : ObjectId.Null;

        public static ObjectId CreateImageDictionary(Database database)
        {
            ObjectId id = GetImageDictionary(database);
            return id.IsNull ? database.NamedObjects.SetAt("ACAD_IMAGE_DICT", new DBDictionary()) : id;
        }
    }

    public class RasterImage : Entity
    {
        public ObjectId ImageDefId { get; set; }
        public bool ShowImage { get; set; }
        public bool ImageTransparency { get; set; }
        public CoordinateSystem3d Orientation { get; set; } = new CoordinateSystem3d(Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis);
        public Point3d Position => Orientation.Origin;

        protected internal override IEnumerable<Point3d> ExtentPoints()
        {
            CoordinateSystem3d o = Orientation;
            return new[] { o.Origin, o.Origin + o.Xaxis, o.Origin + o.Xaxis + o.Yaxis, o.Origin + o.Yaxis };
        }

        public override void TransformBy(Matrix3d transform) =>
            Orientation = new CoordinateSystem3d(Orientation.Origin.TransformBy(transform), Orientation.Xaxis.TransformBy(transform), Orientation.Yaxis.TransformBy(transform));
    }

    public class Hatch : Entity
    {
        public string PatternName { get; set; } = "SOLID";

        /// <summary>
        /// The empty body leaves the hatch where it is, and with no extent points its
        /// GeometricExtents throws, whereas the host moves the hatch and reports its box.
        /// </summary>
        public override void TransformBy(Matrix3d transform)
        {
        }
    }

    public abstract class Dimension : Entity
    {
        public double Dimtxt { get; set; } = 2.5;
        /// <summary>The text written in place of the measurement; empty shows the measurement.</summary>
        public string DimensionText { get; set; } = "";
        public abstract double Measurement { get; }
    }

    public class AlignedDimension : Dimension
    {
        public Point3d XLine1Point { get; set; }
        public Point3d XLine2Point { get; set; }
        public Point3d DimLinePoint { get; set; }
        public override double Measurement => XLine1Point.DistanceTo(XLine2Point);
        protected internal override IEnumerable<Point3d> ExtentPoints() => new[] { XLine1Point, XLine2Point, DimLinePoint };

        public override void TransformBy(Matrix3d transform)
        {
            XLine1Point = XLine1Point.TransformBy(transform);
            XLine2Point = XLine2Point.TransformBy(transform);
            DimLinePoint = DimLinePoint.TransformBy(transform);
            Dimtxt *= ScaleOf(transform);
        }
    }

    public class Ole2Frame : Entity
    {
        public Point3d Location { get; set; }
        public double WcsWidth { get; set; }
        public double WcsHeight { get; set; }

        protected internal override IEnumerable<Point3d> ExtentPoints() => new[] { Location, Location + new Vector3d(WcsWidth, -WcsHeight, 0) };

        public override void TransformBy(Matrix3d transform)
        {
            Location = Location.TransformBy(transform);
            WcsWidth *= ScaleOf(transform);
            WcsHeight *= ScaleOf(transform);
        }
    }

    /// <summary>A paper space viewport: a window on the layout showing model space.</summary>
    public class Viewport : Entity
    {
        public Point3d CenterPoint { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }

        protected internal override IEnumerable<Point3d> ExtentPoints() =>
            new[] { CenterPoint - new Vector3d(Width / 2, Height / 2, 0), CenterPoint + new Vector3d(Width / 2, Height / 2, 0) };

        public override void TransformBy(Matrix3d transform)
        {
            CenterPoint = CenterPoint.TransformBy(transform);
            Width *= ScaleOf(transform);
            Height *= ScaleOf(transform);
        }
    }
}
