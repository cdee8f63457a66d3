using Microsoft.Xna.Framework;

namespace Moon_Taxi
{
    /// <summary>
    /// A path through timed points, one XNA Curve per axis. Between points the path eases out of
    /// one and into the next; before the first point and after the last it holds still there.
    /// </summary>
    public class Curve3D
    {
        Curve curveX = new Curve();
        Curve curveY = new Curve();
        Curve curveZ = new Curve();

        public Curve3D()
        {
            foreach (Curve curve in new Curve[] { curveX, curveY, curveZ })
            {
                curve.PreLoop = CurveLoopType.Constant;
                curve.PostLoop = CurveLoopType.Constant;
            }
        }

        /// <summary>
        /// Points may be added in any order; the curves keep their keys sorted by time.
        /// </summary>
        public void AddPoint(Vector3 point, float time)
        {
            curveX.Keys.Add(new CurveKey(time, point.X));
            curveY.Keys.Add(new CurveKey(time, point.Y));
            curveZ.Keys.Add(new CurveKey(time, point.Z));
        }

        public void Reset()
        {
            curveX.Keys.Clear();
            curveY.Keys.Clear();
            curveZ.Keys.Clear();
        }

        public Vector3 GetPointOnCurve(float time)
        {
            return new Vector3(curveX.Evaluate(time), curveY.Evaluate(time), curveZ.Evaluate(time));
        }
    }
}
