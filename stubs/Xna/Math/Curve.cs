// Stand-in for XNA Game Studio 3.1 (Microsoft.Xna.Framework): Curve, CurveKey, CurveKeyCollection and
// CurveLoopType, computing for real (Hermite interpolation between keys, whose tangents are 0).
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework
{
    public enum CurveLoopType
    {
        Constant
    }

    public class CurveKey
    {
        private readonly float position;

        public CurveKey(float position, float value)
        {
            this.position = position;
            Value = value;
        }

        public float Position
        {
            get { return position; }
        }

        public float Value { get; set; }
    }

    public class CurveKeyCollection
    {
        private readonly List<CurveKey> keys = new List<CurveKey>();

        public int Count
        {
            get { return keys.Count; }
        }

        public CurveKey this[int index]
        {
            get { return keys[index]; }
        }

        // Keeps the keys sorted by position; a key whose position equals existing ones goes after them.
        public void Add(CurveKey item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            int index = keys.Count;
            while (index > 0 && keys[index - 1].Position > item.Position)
            {
                index--;
            }
            keys.Insert(index, item);
        }

        public void Clear()
        {
            keys.Clear();
        }
    }

    public class Curve
    {
        private readonly CurveKeyCollection keys = new CurveKeyCollection();

        public CurveKeyCollection Keys
        {
            get { return keys; }
        }

        public CurveLoopType PreLoop { get; set; }

        public CurveLoopType PostLoop { get; set; }

        public float Evaluate(float position)
        {
            int count = keys.Count;
            if (count == 0)
            {
                return 0f;
            }
            CurveKey first = keys[0];
            CurveKey last = keys[count - 1];

            // Constant loops hold the end keys' values outside the keys.
            if (position < first.Position)
            {
                return first.Value;
            }
            if (position >= last.Position)
            {
                return last.Value;
            }

            // The last key at or before the position starts the segment, so among keys sharing a
            // position the later one counts, and the segment's end lies strictly after the position.
            int index = 0;
            while (index + 1 < count && keys[index + 1].Position <= position)
            {
                index++;
            }
            CurveKey start = keys[index];
            CurveKey end = keys[index + 1];
            float t = (position - start.Position) / (end.Position - start.Position);
            float t2 = t * t;
            float t3 = t2 * t;
            float h00 = 2f * t3 - 3f * t2 + 1f;
            float h01 = -2f * t3 + 3f * t2;
            return h00 * start.Value + h01 * end.Value;
        }
    }
}
