namespace Alrinor.Spider.BusinessCenter.Utils.Geometry
{
    /// <summary>
    /// DoubleNode is defined as a point of 2 double values.
    /// </summary>
    /// <remarks>This is the suggested node type to be used for points geodetic type values.</remarks>
    public class DoubleNode : Node<double>
    {
        /// <summary>
        /// DoubleNode with 2 double values.
        /// </summary>
        /// <param name="x">First value.</param>
        /// <param name="y">Second value</param>
        public DoubleNode(double x, double y) : base(x, y)
        { }

        /// <summary>
        /// DoubleNode.
        /// </summary>
        /// <param name="value">Node to be construct.</param>
        public DoubleNode(DoubleNode value) : base(value.X, value.Y)
        { }
    }
}
