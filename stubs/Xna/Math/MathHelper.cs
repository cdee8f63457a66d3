// Stand-in for XNA Game Studio 3.1 (Microsoft.Xna.Framework): MathHelper, computing for real.
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// XNA's MathHelper also has Pi, PiOver2, ToDegrees, Min, WrapAngle and more, which are absent
    /// here.
    /// </summary>
    public static class MathHelper
    {
        public const float PiOver4 = (float)(Math.PI / 4.0);
        public const float TwoPi = (float)(Math.PI * 2.0);

        public static float ToRadians(float degrees)
        {
            return degrees * (float)(Math.PI / 180.0);
        }

        public static float Clamp(float value, float min, float max)
        {
            value = value > max ? max : value;
            value = value < min ? min : value;
            return value;
        }

        public static float Lerp(float value1, float value2, float amount)
        {
            return value1 + (value2 - value1) * amount;
        }

        public static float Max(float value1, float value2)
        {
            return Math.Max(value1, value2);
        }
    }
}
