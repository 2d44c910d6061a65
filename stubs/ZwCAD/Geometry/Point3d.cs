// Stand-in for the host's ZwSoft.ZwCAD.Geometry API.
namespace ZwSoft.ZwCAD.Geometry
{
    public struct Point3d
    {
        public Point3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public static Point3d Origin => new Point3d(0, 0, 0);

        public override string ToString() => "(" + X + "," + Y + "," + Z + ")";
    }
}
