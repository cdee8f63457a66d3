// Stand-in for the BoxCollider library: an axis-aligned box with point, box and ray tests.
using Microsoft.Xna.Framework;

namespace BoxCollider
{
    /// <summary>
    /// An axis-aligned box from min to max (each component of min is expected to be at most the
    /// same component of max). Points and boxes on the faces count as inside.
    /// </summary>
    public class CollisionBox
    {
        public Vector3 min;
        public Vector3 max;

        /// <summary>
        /// A cube from (min, min, min) to (max, max, max).
        /// </summary>
        public CollisionBox(float min, float max)
        {
            this.min = new Vector3(min, min, min);
            this.max = new Vector3(max, max, max);
        }

        public CollisionBox(Vector3 min, Vector3 max)
        {
            this.min = min;
            this.max = max;
        }

        public bool PointInside(Vector3 point)
        {
            return point.X >= min.X && point.X <= max.X
                && point.Y >= min.Y && point.Y <= max.Y
                && point.Z >= min.Z && point.Z <= max.Z;
        }

        /// <summary>
        /// True when the boxes share any point: boxes that only touch on a face, edge or corner
        /// count as overlapping.
        /// </summary>
        public bool BoxIntersect(CollisionBox other)
        {
            return min.X <= other.max.X && max.X >= other.min.X
                && min.Y <= other.max.Y && max.Y >= other.min.Y
                && min.Z <= other.max.Z && max.Z >= other.min.Z;
        }

        /// <summary>
        /// Cuts the ray from start through end (t = 0 at start, t = 1 at end) against the box with
        /// the slab method. tnear and tfar receive the ray parameters where the line enters and
        /// leaves the box; the result is the face it leaves by, where tfar is reached: 0 max X,
        /// 1 max Y, 2 max Z, 3 min X, 4 min Y, 5 min Z (an exit through an edge or corner names the
        /// first of its faces in X, Y, Z order). The result is -1, with tnear and tfar unchanged,
        /// when start equals end, when the line misses the box, or when the box lies wholly behind
        /// start (tfar below 0).
        /// </summary>
        public int RayIntersect(Vector3 start, Vector3 end, ref float tnear, ref float tfar)
        {
            float near = float.NegativeInfinity;
            float far = float.PositiveInfinity;
            int face = -1;

            for (int axis = 0; axis < 3; axis++)
            {
                float s = Component(start, axis);
                float d = Component(end, axis) - s;
                float lo = Component(min, axis);
                float hi = Component(max, axis);

                if (d == 0f)
                {
                    // Parallel to this slab: the line is either always within it or never.
                    if (s < lo || s > hi)
                    {
                        return -1;
                    }
                    continue;
                }

                float tLo = (lo - s) / d;
                float tHi = (hi - s) / d;
                float tEnter = d > 0f ? tLo : tHi;
                float tExit = d > 0f ? tHi : tLo;

                if (tEnter > near)
                {
                    near = tEnter;
                }
                if (tExit < far)
                {
                    far = tExit;
                    face = d > 0f ? axis : axis + 3;
                }
            }

            // No axis moved: start equals end.
            if (face == -1 || near > far || far < 0f)
            {
                return -1;
            }

            tnear = near;
            tfar = far;
            return face;
        }

        private static float Component(Vector3 v, int axis)
        {
            switch (axis)
            {
                case 0:
                    return v.X;
                case 1:
                    return v.Y;
                default:
                    return v.Z;
            }
        }
    }
}
