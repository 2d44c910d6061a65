// Stand-in for the host's ZwSoft.ZwCAD.Geometry API: a 4x4 transform matrix and drawing extents.
using System;

namespace ZwSoft.ZwCAD.Geometry
{
    public struct Matrix3d
    {
        private readonly double[] m_e; // row-major 4x4; null is the identity

        public Matrix3d(double[] e)
        {
            m_e = e;
        }

        private double[] E => m_e ?? new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };

        public double this[int row, int column] => E[row * 4 + column];

        public static Matrix3d Identity => new Matrix3d(null);

        public static Matrix3d Displacement(Vector3d v) =>
            new Matrix3d(new double[] { 1, 0, 0, v.X, 0, 1, 0, v.Y, 0, 0, 1, v.Z, 0, 0, 0, 1 });

        public static Matrix3d Scaling(double s, Point3d center) =>
            new Matrix3d(new double[] { s, 0, 0, center.X * (1 - s), 0, s, 0, center.Y * (1 - s), 0, 0, s, center.Z * (1 - s), 0, 0, 0, 1 });

        /// <summary>Rotation by the angle (radians, counter-clockwise) about the axis through the center.</summary>
        public static Matrix3d Rotation(double angle, Vector3d axis, Point3d center)
        {
            Vector3d u = axis.GetNormal();
            double c = Math.Cos(angle), s = Math.Sin(angle), t = 1 - c;
            var r = new Matrix3d(new double[]
            {
                t * u.X * u.X + c, t * u.X * u.Y - s * u.Z, t * u.X * u.Z + s * u.Y, 0,
                t * u.X * u.Y + s * u.Z, t * u.Y * u.Y + c, t * u.Y * u.Z - s * u.X, 0,
                t * u.X * u.Z - s * u.Y, t * u.Y * u.Z + s * u.X, t * u.Z * u.Z + c, 0,
                0, 0, 0, 1
            });
            Vector3d toCenter = center.GetAsVector();
            return Displacement(toCenter) * r * Displacement(-toCenter);
        }

        /// <summary>From the plane of the normal (axes by the arbitrary axis rule) to the world.</summary>
        public static Matrix3d PlaneToWorld(Vector3d normal)
        {
            Vector3d n = normal.GetNormal();
            Vector3d x = (Math.Abs(n.X) < 1.0 / 64 && Math.Abs(n.Y) < 1.0 / 64 ? Vector3d.YAxis : Vector3d.ZAxis).CrossProduct(n).GetNormal();
            Vector3d y = n.CrossProduct(x).GetNormal();
            return new Matrix3d(new double[] { x.X, y.X, n.X, 0, x.Y, y.Y, n.Y, 0, x.Z, y.Z, n.Z, 0, 0, 0, 0, 1 });
        }

        public static Matrix3d operator *(Matrix3d a, Matrix3d b)
        {
            double[] p = a.E, q = b.E, r = new double[16];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    for (int k = 0; k < 4; k++)
                        r[i * 4 + j] += p[i * 4 + k] * q[k * 4 + j];
            return new Matrix3d(r);
        }

        public Matrix3d Inverse()
        {
            double[] a = E, inv = Identity.E;
            for (int col = 0; col < 4; col++)
            {
                int pivot = col;
                for (int row = col + 1; row < 4; row++)
                    if (Math.Abs(a[row * 4 + col]) > Math.Abs(a[pivot * 4 + col]))
                        pivot = row;
                if (a[pivot * 4 + col] == 0)
                    throw new InvalidOperationException("The matrix is singular.");
                for (int k = 0; k < 4; k++)
                {
                    Swap(a, col * 4 + k, pivot * 4 + k);
                    Swap(inv, col * 4 + k, pivot * 4 + k);
                }
                double d = a[col * 4 + col];
                for (int k = 0; k < 4; k++)
                {
                    a[col * 4 + k] /= d;
                    inv[col * 4 + k] /= d;
                }
                for (int row = 0; row < 4; row++)
                {
                    double f = a[row * 4 + col];
                    if (row == col || f == 0)
                        continue;
                    for (int k = 0; k < 4; k++)
                    {
                        a[row * 4 + k] -= f * a[col * 4 + k];
                        inv[row * 4 + k] -= f * inv[col * 4 + k];
                    }
                }
            }
            return new Matrix3d(inv);
        }

        private static void Swap(double[] a, int i, int j)
        {
            double t = a[i];
            a[i] = a[j];
            a[j] = t;
        }

        internal Point3d Apply(Point3d p)
        {
            double[] e = E;
            return new Point3d(e[0] * p.X + e[1] * p.Y + e[2] * p.Z + e[3],
                               e[4] * p.X + e[5] * p.Y + e[6] * p.Z + e[7],
                               e[8] * p.X + e[9] * p.Y + e[10] * p.Z + e[11]);
        }

        internal Vector3d Apply(Vector3d v)
        {
            double[] e = E;
            return new Vector3d(e[0] * v.X + e[1] * v.Y + e[2] * v.Z,
                                e[4] * v.X + e[5] * v.Y + e[6] * v.Z,
                                e[8] * v.X + e[9] * v.Y + e[10] * v.Z);
        }
    }

    /// <summary>An axis-aligned box; a new one is empty and takes the first point added as it is.</summary>
    public struct Extents3d
    {
        private readonly bool m_set;

        public Extents3d(Point3d min, Point3d max)
        {
            MinPoint = min;
            MaxPoint = max;
            m_set = true;
        }

        public Point3d MinPoint { get; private set; }
        public Point3d MaxPoint { get; private set; }

        public void AddPoint(Point3d p)
        {
            this = !m_set ? new Extents3d(p, p) : new Extents3d(
                new Point3d(Math.Min(MinPoint.X, p.X), Math.Min(MinPoint.Y, p.Y), Math.Min(MinPoint.Z, p.Z)),
                new Point3d(Math.Max(MaxPoint.X, p.X), Math.Max(MaxPoint.Y, p.Y), Math.Max(MaxPoint.Z, p.Z)));
        }

        public void AddExtents(Extents3d extents)
        {
            if (!extents.m_set)
                return;
            AddPoint(extents.MinPoint);
            AddPoint(extents.MaxPoint);
        }

        public void TransformBy(Matrix3d matrix)
        {
            if (!m_set)
                return;
            Point3d a = MinPoint, b = MaxPoint;
            this = new Extents3d();
            for (int i = 0; i < 8; i++)
                AddPoint(matrix.Apply(new Point3d((i & 1) == 0 ? a.X : b.X, (i & 2) == 0 ? a.Y : b.Y, (i & 4) == 0 ? a.Z : b.Z)));
        }

        public override string ToString() => "(" + MinPoint + "," + MaxPoint + ")";
    }

    public struct Extents2d
    {
        public Extents2d(Point2d min, Point2d max)
        {
            MinPoint = min;
            MaxPoint = max;
        }

        public Extents2d(double minX, double minY, double maxX, double maxY)
            : this(new Point2d(minX, minY), new Point2d(maxX, maxY))
        {
        }

        public Point2d MinPoint { get; }
        public Point2d MaxPoint { get; }

        public override string ToString() => "(" + MinPoint + "," + MaxPoint + ")";
    }
}
