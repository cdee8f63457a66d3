// Stand-in for XNA Game Studio 3.1 (Microsoft.Xna.Framework): Matrix, computing for real.
// Row-vector convention (v * M), right-handed; A * B applies A first, then B; translation in M41..M43.
using System;
using System.Globalization;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// XNA's Matrix also has Forward, Left, Down, Transpose, Decompose, CreateWorld, orthographic
    /// and billboard builders, scalar and additive operators, and ref/out overloads of each
    /// builder; none of these exist here.
    /// </summary>
    public struct Matrix : IEquatable<Matrix>
    {
        public float M11;
        public float M12;
        public float M13;
        public float M14;
        public float M21;
        public float M22;
        public float M23;
        public float M24;
        public float M31;
        public float M32;
        public float M33;
        public float M34;
        public float M41;
        public float M42;
        public float M43;
        public float M44;

        public Matrix(
            float m11, float m12, float m13, float m14,
            float m21, float m22, float m23, float m24,
            float m31, float m32, float m33, float m34,
            float m41, float m42, float m43, float m44)
        {
            M11 = m11;
            M12 = m12;
            M13 = m13;
            M14 = m14;
            M21 = m21;
            M22 = m22;
            M23 = m23;
            M24 = m24;
            M31 = m31;
            M32 = m32;
            M33 = m33;
            M34 = m34;
            M41 = m41;
            M42 = m42;
            M43 = m43;
            M44 = m44;
        }

        public static Matrix Identity
        {
            get
            {
                return new Matrix(
                    1f, 0f, 0f, 0f,
                    0f, 1f, 0f, 0f,
                    0f, 0f, 1f, 0f,
                    0f, 0f, 0f, 1f);
            }
        }

        // Row 1: the local X axis.
        public Vector3 Right
        {
            get { return new Vector3(M11, M12, M13); }
            set
            {
                M11 = value.X;
                M12 = value.Y;
                M13 = value.Z;
            }
        }

        // Row 2: the local Y axis.
        public Vector3 Up
        {
            get { return new Vector3(M21, M22, M23); }
            set
            {
                M21 = value.X;
                M22 = value.Y;
                M23 = value.Z;
            }
        }

        // Row 3: the local Z axis (right-handed, so backward).
        public Vector3 Backward
        {
            get { return new Vector3(M31, M32, M33); }
            set
            {
                M31 = value.X;
                M32 = value.Y;
                M33 = value.Z;
            }
        }

        // Row 4.
        public Vector3 Translation
        {
            get { return new Vector3(M41, M42, M43); }
            set
            {
                M41 = value.X;
                M42 = value.Y;
                M43 = value.Z;
            }
        }

        public static Matrix CreateTranslation(Vector3 position)
        {
            return CreateTranslation(position.X, position.Y, position.Z);
        }

        public static Matrix CreateTranslation(float x, float y, float z)
        {
            Matrix result = Identity;
            result.M41 = x;
            result.M42 = y;
            result.M43 = z;
            return result;
        }

        public static Matrix CreateScale(float scale)
        {
            return CreateScale(new Vector3(scale, scale, scale));
        }

        public static Matrix CreateScale(Vector3 scales)
        {
            Matrix result = Identity;
            result.M11 = scales.X;
            result.M22 = scales.Y;
            result.M33 = scales.Z;
            return result;
        }

        // Positive angles turn Y toward Z.
        public static Matrix CreateRotationX(float radians)
        {
            float c = (float)Math.Cos(radians);
            float s = (float)Math.Sin(radians);
            Matrix result = Identity;
            result.M22 = c;
            result.M23 = s;
            result.M32 = -s;
            result.M33 = c;
            return result;
        }

        // Positive angles turn Z toward X.
        public static Matrix CreateRotationY(float radians)
        {
            float c = (float)Math.Cos(radians);
            float s = (float)Math.Sin(radians);
            Matrix result = Identity;
            result.M11 = c;
            result.M13 = -s;
            result.M31 = s;
            result.M33 = c;
            return result;
        }

        // Positive angles turn X toward Y.
        public static Matrix CreateRotationZ(float radians)
        {
            float c = (float)Math.Cos(radians);
            float s = (float)Math.Sin(radians);
            Matrix result = Identity;
            result.M11 = c;
            result.M12 = s;
            result.M21 = -s;
            result.M22 = c;
            return result;
        }

        // The axis is taken as normalized, as in XNA.
        public static Matrix CreateFromAxisAngle(Vector3 axis, float angle)
        {
            float x = axis.X;
            float y = axis.Y;
            float z = axis.Z;
            float c = (float)Math.Cos(angle);
            float s = (float)Math.Sin(angle);
            float t = 1f - c;
            Matrix result = Identity;
            result.M11 = x * x * t + c;
            result.M12 = x * y * t + s * z;
            result.M13 = x * z * t - s * y;
            result.M21 = x * y * t - s * z;
            result.M22 = y * y * t + c;
            result.M23 = y * z * t + s * x;
            result.M31 = x * z * t + s * y;
            result.M32 = y * z * t - s * x;
            result.M33 = z * z * t + c;
            return result;
        }

        public static Matrix CreateFromQuaternion(Quaternion q)
        {
            float xx = q.X * q.X;
            float yy = q.Y * q.Y;
            float zz = q.Z * q.Z;
            float xy = q.X * q.Y;
            float xz = q.X * q.Z;
            float yz = q.Y * q.Z;
            float xw = q.X * q.W;
            float yw = q.Y * q.W;
            float zw = q.Z * q.W;
            Matrix result = Identity;
            result.M11 = 1f - 2f * (yy + zz);
            result.M12 = 2f * (xy + zw);
            result.M13 = 2f * (xz - yw);
            result.M21 = 2f * (xy - zw);
            result.M22 = 1f - 2f * (xx + zz);
            result.M23 = 2f * (yz + xw);
            result.M31 = 2f * (xz + yw);
            result.M32 = 2f * (yz - xw);
            result.M33 = 1f - 2f * (xx + yy);
            return result;
        }

        // Right-handed view matrix: the camera looks down its -Z toward the target.
        public static Matrix CreateLookAt(Vector3 cameraPosition, Vector3 cameraTarget, Vector3 cameraUpVector)
        {
            Vector3 zAxis = Vector3.Normalize(cameraPosition - cameraTarget);
            Vector3 xAxis = Vector3.Normalize(Vector3.Cross(cameraUpVector, zAxis));
            Vector3 yAxis = Vector3.Cross(zAxis, xAxis);
            return new Matrix(
                xAxis.X, yAxis.X, zAxis.X, 0f,
                xAxis.Y, yAxis.Y, zAxis.Y, 0f,
                xAxis.Z, yAxis.Z, zAxis.Z, 0f,
                -Vector3.Dot(xAxis, cameraPosition), -Vector3.Dot(yAxis, cameraPosition), -Vector3.Dot(zAxis, cameraPosition), 1f);
        }

        // Right-handed projection; depth maps the near plane to 0 and the far plane to 1.
        public static Matrix CreatePerspectiveFieldOfView(float fieldOfView, float aspectRatio, float nearPlaneDistance, float farPlaneDistance)
        {
            if (fieldOfView <= 0f || fieldOfView >= Math.PI)
            {
                throw new ArgumentOutOfRangeException("fieldOfView");
            }
            if (nearPlaneDistance <= 0f)
            {
                throw new ArgumentOutOfRangeException("nearPlaneDistance");
            }
            if (farPlaneDistance <= 0f)
            {
                throw new ArgumentOutOfRangeException("farPlaneDistance");
            }
            if (nearPlaneDistance >= farPlaneDistance)
            {
                throw new ArgumentOutOfRangeException("nearPlaneDistance");
            }
            float yScale = 1f / (float)Math.Tan(fieldOfView * 0.5f);
            float xScale = yScale / aspectRatio;
            float depth = nearPlaneDistance - farPlaneDistance;
            Matrix result = new Matrix();
            result.M11 = xScale;
            result.M22 = yScale;
            result.M33 = farPlaneDistance / depth;
            result.M34 = -1f;
            result.M43 = nearPlaneDistance * farPlaneDistance / depth;
            return result;
        }

        // General inverse by cofactors; a singular matrix gives non-finite values.
        public static Matrix Invert(Matrix m)
        {
            // Each element is computed in double and rounded to float only once, so results can
            // differ in the last bits from XNA's single-precision computation.
            double m11 = m.M11, m12 = m.M12, m13 = m.M13, m14 = m.M14;
            double m21 = m.M21, m22 = m.M22, m23 = m.M23, m24 = m.M24;
            double m31 = m.M31, m32 = m.M32, m33 = m.M33, m34 = m.M34;
            double m41 = m.M41, m42 = m.M42, m43 = m.M43, m44 = m.M44;

            // 2x2 determinants of the top two rows and of the bottom two rows.
            double s0 = m11 * m22 - m21 * m12;
            double s1 = m11 * m23 - m21 * m13;
            double s2 = m11 * m24 - m21 * m14;
            double s3 = m12 * m23 - m22 * m13;
            double s4 = m12 * m24 - m22 * m14;
            double s5 = m13 * m24 - m23 * m14;
            double c0 = m31 * m42 - m41 * m32;
            double c1 = m31 * m43 - m41 * m33;
            double c2 = m31 * m44 - m41 * m34;
            double c3 = m32 * m43 - m42 * m33;
            double c4 = m32 * m44 - m42 * m34;
            double c5 = m33 * m44 - m43 * m34;

            double determinant = s0 * c5 - s1 * c4 + s2 * c3 + s3 * c2 - s4 * c1 + s5 * c0;
            double inverse = 1.0 / determinant;

            return new Matrix(
                (float)((m22 * c5 - m23 * c4 + m24 * c3) * inverse),
                (float)((-m12 * c5 + m13 * c4 - m14 * c3) * inverse),
                (float)((m42 * s5 - m43 * s4 + m44 * s3) * inverse),
                (float)((-m32 * s5 + m33 * s4 - m34 * s3) * inverse),

                (float)((-m21 * c5 + m23 * c2 - m24 * c1) * inverse),
                (float)((m11 * c5 - m13 * c2 + m14 * c1) * inverse),
                (float)((-m41 * s5 + m43 * s2 - m44 * s1) * inverse),
                (float)((m31 * s5 - m33 * s2 + m34 * s1) * inverse),

                (float)((m21 * c4 - m22 * c2 + m24 * c0) * inverse),
                (float)((-m11 * c4 + m12 * c2 - m14 * c0) * inverse),
                (float)((m41 * s4 - m42 * s2 + m44 * s0) * inverse),
                (float)((-m31 * s4 + m32 * s2 - m34 * s0) * inverse),

                (float)((-m21 * c3 + m22 * c1 - m23 * c0) * inverse),
                (float)((m11 * c3 - m12 * c1 + m13 * c0) * inverse),
                (float)((-m41 * s3 + m42 * s1 - m43 * s0) * inverse),
                (float)((m31 * s3 - m32 * s1 + m33 * s0) * inverse));
        }

        public static Matrix operator *(Matrix a, Matrix b)
        {
            return new Matrix(
                a.M11 * b.M11 + a.M12 * b.M21 + a.M13 * b.M31 + a.M14 * b.M41,
                a.M11 * b.M12 + a.M12 * b.M22 + a.M13 * b.M32 + a.M14 * b.M42,
                a.M11 * b.M13 + a.M12 * b.M23 + a.M13 * b.M33 + a.M14 * b.M43,
                a.M11 * b.M14 + a.M12 * b.M24 + a.M13 * b.M34 + a.M14 * b.M44,

                a.M21 * b.M11 + a.M22 * b.M21 + a.M23 * b.M31 + a.M24 * b.M41,
                a.M21 * b.M12 + a.M22 * b.M22 + a.M23 * b.M32 + a.M24 * b.M42,
                a.M21 * b.M13 + a.M22 * b.M23 + a.M23 * b.M33 + a.M24 * b.M43,
                a.M21 * b.M14 + a.M22 * b.M24 + a.M23 * b.M34 + a.M24 * b.M44,

                a.M31 * b.M11 + a.M32 * b.M21 + a.M33 * b.M31 + a.M34 * b.M41,
                a.M31 * b.M12 + a.M32 * b.M22 + a.M33 * b.M32 + a.M34 * b.M42,
                a.M31 * b.M13 + a.M32 * b.M23 + a.M33 * b.M33 + a.M34 * b.M43,
                a.M31 * b.M14 + a.M32 * b.M24 + a.M33 * b.M34 + a.M34 * b.M44,

                a.M41 * b.M11 + a.M42 * b.M21 + a.M43 * b.M31 + a.M44 * b.M41,
                a.M41 * b.M12 + a.M42 * b.M22 + a.M43 * b.M32 + a.M44 * b.M42,
                a.M41 * b.M13 + a.M42 * b.M23 + a.M43 * b.M33 + a.M44 * b.M43,
                a.M41 * b.M14 + a.M42 * b.M24 + a.M43 * b.M34 + a.M44 * b.M44);
        }

        public static bool operator ==(Matrix a, Matrix b)
        {
            return a.M11 == b.M11 && a.M12 == b.M12 && a.M13 == b.M13 && a.M14 == b.M14
                && a.M21 == b.M21 && a.M22 == b.M22 && a.M23 == b.M23 && a.M24 == b.M24
                && a.M31 == b.M31 && a.M32 == b.M32 && a.M33 == b.M33 && a.M34 == b.M34
                && a.M41 == b.M41 && a.M42 == b.M42 && a.M43 == b.M43 && a.M44 == b.M44;
        }

        public static bool operator !=(Matrix a, Matrix b)
        {
            return !(a == b);
        }

        public bool Equals(Matrix other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return obj is Matrix && this == (Matrix)obj;
        }

        public override int GetHashCode()
        {
            return M11.GetHashCode() + M12.GetHashCode() + M13.GetHashCode() + M14.GetHashCode()
                + M21.GetHashCode() + M22.GetHashCode() + M23.GetHashCode() + M24.GetHashCode()
                + M31.GetHashCode() + M32.GetHashCode() + M33.GetHashCode() + M34.GetHashCode()
                + M41.GetHashCode() + M42.GetHashCode() + M43.GetHashCode() + M44.GetHashCode();
        }

        public override string ToString()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            return string.Format(culture,
                "{{ {{M11:{0} M12:{1} M13:{2} M14:{3}}} {{M21:{4} M22:{5} M23:{6} M24:{7}}} {{M31:{8} M32:{9} M33:{10} M34:{11}}} {{M41:{12} M42:{13} M43:{14} M44:{15}}} }}",
                M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44);
        }
    }
}
