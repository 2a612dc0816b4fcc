/*
 * Generic 2D point with settable X and Y and value equality over those coordinates, plus an
 * internal 3D subclass that adds a readonly Z. Equality never matches a 2D point with a 3D one:
 * for TwoDPoint(1,2) and ThreeDPoint(1,2,0), both Equals overloads return false in either
 * direction, because the base check compares whether each side is a ThreeDPoint.
 */
namespace Alrinor.Spider.BusinessCenter.Utils.Geometry
{
    public class TwoDPoint<TComparable>
    {
        public TwoDPoint(TComparable x, TComparable y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// Both coordinates can be set after construction, and setting either one changes the value
        /// GetHashCode returns.
        /// </summary>
        public TComparable X { get; set; }
        public TComparable Y { get; set; }

        public override bool Equals(object obj)
        {
            // The cast accepts subclasses; a ThreeDPoint equals only another ThreeDPoint, which compares Z.
            var p = obj as TwoDPoint<TComparable>;
            if (p == null || (p is ThreeDPoint<TComparable>) != (this is ThreeDPoint<TComparable>))
            {
                return false;
            }

            return X.Equals(p.X) && Y.Equals(p.Y);
        }

        /// <summary>
        /// Typed overload with the same rule as the object overload;
        /// ThreeDPoint.Equals(ThreeDPoint) calls it first, so its null check runs before Z is read.
        /// </summary>
        public bool Equals(TwoDPoint<TComparable> p)
        {
            if (p == null || (p is ThreeDPoint<TComparable>) != (this is ThreeDPoint<TComparable>))
            {
                return false;
            }

            return X.Equals(p.X) && Y.Equals(p.Y);
        }

        public override int GetHashCode()
        {
            // XOR of the coordinate hashes is symmetric, so (1,2) and (2,1) get the same hash
            // code, while Equals still tells them apart.
            return X.GetHashCode() ^ Y.GetHashCode();
        }
    }

    internal class ThreeDPoint<T> : TwoDPoint<T>
    {
        public readonly T Z;

        public ThreeDPoint(T x, T y, T z) : base(x, y)
        {
            Z = z;
        }

        public override bool Equals(object obj)
        {
            var p = obj as ThreeDPoint<T>;

            return p != null && base.Equals(obj) && Z.Equals(p.Z);
        }

        public bool Equals(ThreeDPoint<T> p)
        {
            return base.Equals(p) && Z.Equals(p.Z);
        }

        public override int GetHashCode()
        {
            return X.GetHashCode() ^ Y.GetHashCode() ^ Z.GetHashCode();
        }

        /// <summary>
        /// The equality operators exist only on ThreeDPoint; using == on two variables typed as
        /// TwoDPoint compares references, not coordinates.
        /// </summary>
        public static bool operator ==(ThreeDPoint<T> a, ThreeDPoint<T> b)
        {
            // If both are null, or both are same instance, return true.
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            // If one is null, but not both, return false.
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
            {
                return false;
            }

            // Return true if the fields match:
            return a.X.Equals(b.X) && a.Y.Equals(b.Y) && a.Z.Equals(b.Z);
        }

        public static bool operator !=(ThreeDPoint<T> a, ThreeDPoint<T> b)
        {
            return !(a == b);
        }
    }
}
