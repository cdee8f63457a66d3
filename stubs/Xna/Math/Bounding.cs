// Stand-in for XNA Game Studio 3.1 (Microsoft.Xna.Framework): BoundingSphere, ContainmentType and
// BoundingFrustum (sphere containment against the six planes of a view * projection matrix),
// computing for real.
using System;
using System.Globalization;

namespace Microsoft.Xna.Framework
{
    public enum ContainmentType
    {
        Disjoint,
        Contains,
        Intersects
    }

    /// <summary>
    /// XNA's BoundingSphere also offers Contains, Intersects, Transform, and creation from points
    /// or boxes, but only equality and text exist here.
    /// </summary>
    public struct BoundingSphere : IEquatable<BoundingSphere>
    {
        public Vector3 Center;
        public float Radius;

        public BoundingSphere(Vector3 center, float radius)
        {
            Center = center;
            Radius = radius;
        }

        public static bool operator ==(BoundingSphere a, BoundingSphere b)
        {
            return a.Center == b.Center && a.Radius == b.Radius;
        }

        public static bool operator !=(BoundingSphere a, BoundingSphere b)
        {
            return !(a == b);
        }

        public bool Equals(BoundingSphere other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return obj is BoundingSphere && this == (BoundingSphere)obj;
        }

        public override int GetHashCode()
        {
            return Center.GetHashCode() + Radius.GetHashCode();
        }

        public override string ToString()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            return string.Format(culture, "{{Center:{0} Radius:{1}}}", Center.ToString(), Radius.ToString(culture));
        }
    }

    /// <summary>
    /// Only the matrix and sphere containment exist here, while XNA's BoundingFrustum also exposes
    /// its planes and corners, and tests boxes, points, rays and other frustums.
    /// </summary>
    public class BoundingFrustum
    {
        // A plane whose normal points into the frustum: inside where Dot(Normal, p) + D >= 0.
        private struct InwardPlane
        {
            public Vector3 Normal;
            public float D;

            public InwardPlane(float a, float b, float c, float d)
            {
                float length = (float)Math.Sqrt(a * a + b * b + c * c);
                Normal = new Vector3(a / length, b / length, c / length);
                D = d / length;
            }

            public float DistanceTo(Vector3 point)
            {
                return Vector3.Dot(Normal, point) + D;
            }
        }

        private Matrix matrix;
        private readonly InwardPlane[] planes = new InwardPlane[6];

        public BoundingFrustum(Matrix value)
        {
            Matrix = value;
        }

        public Matrix Matrix
        {
            get { return matrix; }
            set
            {
                matrix = value;
                Matrix m = value;
                // Clip coordinates are p * M (row vector); inside means -w <= x <= w, -w <= y <= w,
                // 0 <= z <= w. Each bound is a linear form in p, i.e. a plane.
                planes[0] = new InwardPlane(m.M14 + m.M11, m.M24 + m.M21, m.M34 + m.M31, m.M44 + m.M41); // left
                planes[1] = new InwardPlane(m.M14 - m.M11, m.M24 - m.M21, m.M34 - m.M31, m.M44 - m.M41); // right
                planes[2] = new InwardPlane(m.M14 + m.M12, m.M24 + m.M22, m.M34 + m.M32, m.M44 + m.M42); // bottom
                planes[3] = new InwardPlane(m.M14 - m.M12, m.M24 - m.M22, m.M34 - m.M32, m.M44 - m.M42); // top
                planes[4] = new InwardPlane(m.M13, m.M23, m.M33, m.M43); // near
                planes[5] = new InwardPlane(m.M14 - m.M13, m.M24 - m.M23, m.M34 - m.M33, m.M44 - m.M43); // far
            }
        }

        public ContainmentType Contains(BoundingSphere sphere)
        {
            bool inside = true;
            for (int i = 0; i < planes.Length; i++)
            {
                float distance = planes[i].DistanceTo(sphere.Center);
                if (distance < -sphere.Radius)
                {
                    return ContainmentType.Disjoint;
                }
                if (distance < sphere.Radius)
                {
                    inside = false;
                }
            }
            return inside ? ContainmentType.Contains : ContainmentType.Intersects;
        }
    }
}
