// Stand-in for WPF's PresentationCore (System.Windows.Media.Media3D), which Mono does not have.
// Only the members that Comm.Maths.GetArcCenter/GetArcMid and TorlaVel.MathFunc call are here.
// The arithmetic follows WPF's: axis-angle -> quaternion -> rotation matrix about a centre, a group
// multiplies its children's matrices in order, and points are transformed as row vectors.
using System;
using System.Collections.Generic;
using System.Reflection;

[assembly: AssemblyVersion("4.0.0.0")]

namespace System.Windows.Media.Media3D
{
    public struct Point3D
    {
        public Point3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
    }

    public struct Vector3D
    {
        public Vector3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        /// <summary>
        /// Divides by the largest |component| first, then by the length (a zero vector gives NaN).
        /// </summary>
        public void Normalize()
        {
            double m = Math.Abs(X);
            double absy = Math.Abs(Y);
            double absz = Math.Abs(Z);
            if (absy > m) m = absy;
            if (absz > m) m = absz;
            X /= m;
            Y /= m;
            Z /= m;
            double s = 1.0 / Math.Sqrt(X * X + Y * Y + Z * Z);
            X *= s;
            Y *= s;
            Z *= s;
        }
    }

    public abstract class Rotation3D
    {
        /// <summary>
        /// Quaternion (x, y, z, w).
        /// </summary>
        internal abstract double[] Quaternion { get; }
    }

    public class AxisAngleRotation3D : Rotation3D
    {
        /// <summary>
        /// The axis and angle are fixed when the object is built, and the stub exposes no Axis or
        /// Angle property; WPF's AxisAngleRotation3D has settable Axis and Angle properties and a
        /// parameterless constructor.
        /// </summary>
        readonly Vector3D axis;
        readonly double angle;

        /// <param name="angle">degrees</param>
        public AxisAngleRotation3D(Vector3D axis, double angle)
        {
            this.axis = axis;
            this.angle = angle;
        }

        internal override double[] Quaternion
        {
            get
            {
                double lengthSquared = axis.X * axis.X + axis.Y * axis.Y + axis.Z * axis.Z;
                if (lengthSquared <= 1.175494351e-38)
                {
                    return new double[] { 0, 0, 0, 1 };
                }
                double rad = (angle % 360.0) * (Math.PI / 180.0);
                double inv = 1.0 / Math.Sqrt(lengthSquared);
                double s = Math.Sin(0.5 * rad);
                return new double[] { axis.X * inv * s, axis.Y * inv * s, axis.Z * inv * s, Math.Cos(0.5 * rad) };
            }
        }
    }

    public abstract class Transform3D
    {
        /// <summary>
        /// Affine 4x4 matrix, row-major: m[0..3] = m11..m14, …, m[12..14] = offsetX..Z, m[15] = m44.
        /// null stands for the identity.
        /// </summary>
        internal abstract double[] Value { get; }

        public Point3D Transform(Point3D point)
        {
            return Apply(Value, point);
        }

        /// <summary>
        /// Transforms the points in place.
        /// </summary>
        public void Transform(Point3D[] points)
        {
            double[] m = Value;
            for (int i = 0; i < points.Length; i++)
            {
                points[i] = Apply(m, points[i]);
            }
        }

        static Point3D Apply(double[] m, Point3D p)
        {
            if (m == null) return p;
            double x = p.X, y = p.Y, z = p.Z;
            return new Point3D(x * m[0] + y * m[4] + z * m[8] + m[12],
                x * m[1] + y * m[5] + z * m[9] + m[13],
                x * m[2] + y * m[6] + z * m[10] + m[14]);
        }
    }

    public class RotateTransform3D : Transform3D
    {
        public RotateTransform3D()
        {
            Rotation = new AxisAngleRotation3D(new Vector3D(0, 1, 0), 0);
        }

        public RotateTransform3D(Rotation3D rotation, Point3D center)
        {
            Rotation = rotation;
            this.center = center;
        }

        /// <summary>
        /// The centre is a read-only field set only by the two-argument constructor, so it cannot
        /// be changed afterwards; WPF's RotateTransform3D exposes it as settable CenterX, CenterY
        /// and CenterZ properties.
        /// </summary>
        readonly Point3D center;

        public Rotation3D Rotation { get; set; }

        /// <summary>
        /// Here the matrix is an internal row-major double array; WPF's Transform3D.Value is a
        /// public Matrix3D property.
        /// </summary>
        internal override double[] Value
        {
            get
            {
                double[] q = Rotation.Quaternion;
                double x2 = q[0] + q[0], y2 = q[1] + q[1], z2 = q[2] + q[2];
                double xx = q[0] * x2, xy = q[0] * y2, xz = q[0] * z2;
                double yy = q[1] * y2, yz = q[1] * z2, zz = q[2] * z2;
                double wx = q[3] * x2, wy = q[3] * y2, wz = q[3] * z2;
                double[] m =
                {
                    1.0 - (yy + zz), xy + wz, xz - wy, 0,
                    xy - wz, 1.0 - (xx + zz), yz + wx, 0,
                    xz + wy, yz - wx, 1.0 - (xx + yy), 0,
                    0, 0, 0, 1
                };
                double cx = center.X, cy = center.Y, cz = center.Z;
                if (cx != 0 || cy != 0 || cz != 0)
                {
                    m[12] = -cx * m[0] - cy * m[4] - cz * m[8] + cx;
                    m[13] = -cx * m[1] - cy * m[5] - cz * m[9] + cy;
                    m[14] = -cx * m[2] - cy * m[6] - cz * m[10] + cz;
                }
                return m;
            }
        }
    }

    public class Transform3DCollection : List<Transform3D>
    {
    }

    public class Transform3DGroup : Transform3D
    {
        public Transform3DGroup()
        {
            Children = new Transform3DCollection();
        }

        public Transform3DCollection Children { get; set; }

        /// <summary>
        /// Identity × child1 × child2 × …; the first product is the child's matrix itself.
        /// </summary>
        internal override double[] Value
        {
            get
            {
                double[] m = null;
                foreach (Transform3D t in Children)
                {
                    double[] b = t.Value;
                    if (m == null)
                    {
                        m = b;
                    }
                    else if (b != null)
                    {
                        double[] r = new double[16];
                        for (int i = 0; i < 4; i++)
                        {
                            for (int j = 0; j < 4; j++)
                            {
                                r[i * 4 + j] = m[i * 4] * b[j] + m[i * 4 + 1] * b[4 + j] + m[i * 4 + 2] * b[8 + j] + m[i * 4 + 3] * b[12 + j];
                            }
                        }
                        m = r;
                    }
                }
                return m;
            }
        }
    }
}
