namespace Alrinor.Spider.BusinessCenter.Utils.Geometry
{
    /// <summary>
    /// Node is defined as a 2D point of type "TComparable".
    /// </summary>
    /// <typeparam name="TComparable">The type of the 2 coordinates composing this point.
    /// It can be any comparable type (double, int, etc.).</typeparam>
    /// <remarks>Could be used for nodes, but when using geodetic values for the coodinates,
    /// it's better to use a DoubleNode.</remarks>
    public class Node<TComparable> : TwoDPoint<TComparable>
    {
        /// <summary>
        /// Node with a X and a Y value.
        /// </summary>
        /// <param name="x">The X value.</param>
        /// <param name="y">The Y value.</param>
        public Node(TComparable x, TComparable y) : base(x, y)
        { }
    }
}
