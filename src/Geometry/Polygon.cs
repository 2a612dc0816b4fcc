using System.Collections.Generic;

namespace Alrinor.Spider.BusinessCenter.Utils.Geometry
{
    /// <summary>
    /// Closed ring of nodes. The bounding box is updated on every add and lets IsPointInside reject
    /// points quickly.
    /// </summary>
    public class Polygon
    {
        /// <summary>
        /// Start at opposite extremes so the first added node becomes both min and max.
        /// </summary>
        private readonly DoubleNode _maxValues = new DoubleNode(double.MinValue, double.MinValue);
        private readonly DoubleNode _minValues = new DoubleNode(double.MaxValue, double.MaxValue);
        private readonly List<DoubleNode> _nodeList = new List<DoubleNode>();

        /// <summary>
        /// Is the node-list a ring.
        /// </summary>
        public bool IsRingPolygon { get; set; } = true;

        /// <summary>
        /// How many nodes are in this node-list.
        /// </summary>
        public int NodesCount => _nodeList.Count;

        /// <summary>
        /// Empty the node-list and set the a "not ring" status.
        /// </summary>
        public void Clear()
        {
            // After Clear the ring flag is false, so IsPointInside returns false until
            // IsRingPolygon is set again.
            IsRingPolygon = false;

            _maxValues.X = double.MinValue;
            _maxValues.Y = double.MinValue;
            _minValues.X = double.MaxValue;
            _minValues.Y = double.MaxValue;

            _nodeList.Clear();
        }

        /// <summary>
        /// Adding a new node to this node-list.
        /// </summary>
        /// <param name="newNode">The new node</param>
        public void AddNode(DoubleNode newNode)
        {
            _nodeList.Add(newNode);

            if (newNode.X > _maxValues.X)
            {
                _maxValues.X = newNode.X;
            }

            if (newNode.X < _minValues.X)
            {
                _minValues.X = newNode.X;
            }

            if (newNode.Y > _maxValues.Y)
            {
                _maxValues.Y = newNode.Y;
            }

            if (newNode.Y < _minValues.Y)
            {
                _minValues.Y = newNode.Y;
            }
        }

        /// <summary>
        /// Adding a new node to this node-list.
        /// </summary>
        /// <param name="easting">The X value for the new node</param>
        /// <param name="northing">The Y value for the new node</param>
        public void AddNode(double easting, double northing)
        {
            AddNode(new DoubleNode(easting, northing));
        }

        /// <summary>
        /// Counter clock wise determination.
        /// </summary>
        /// <param name="node0">First node</param>
        /// <param name="node1">Second node</param>
        /// <param name="node2">Third node</param>
        /// <returns>1 for conter clockwise, -1 for clockwise, and 0 for collinear nodes.</returns>
        public static int CounterClockWise(DoubleNode node0, DoubleNode node1, DoubleNode node2)
        {
            // Sign of the cross product of node0→node1 and node0→node2. Example: (0,0), (1,0),
            // (0,1) gives 1*1 > 0*0, so 1.
            var dx1 = node1.X - node0.X;
            var dy1 = node1.Y - node0.Y;
            var dx2 = node2.X - node0.X;
            var dy2 = node2.Y - node0.Y;

            var product0 = dx1 * dy2;
            var product1 = dy1 * dx2;

            if (product0 > product1)
            {
                return 1;
            }

            if (product0 < product1)
            {
                return -1;
            }

            // Collinear cases: node2 behind node0 gives -1, within the length of node0→node1 gives
            // 0, beyond it gives 1. E.g. node1 (2,0) with node2 (-1,0), (1,0) or (3,0).
            if (dx1 * dx2 < 0 || dy1 * dy2 < 0)
            {
                return -1;
            }

            if (dx1 * dx1 + dy1 * dy1 >= dx2 * dx2 + dy2 * dy2)
            {
                return 0;
            }

            return 1;
        }

        /// <summary>
        /// Determines if two nodes are intersecting and if one node is inside
        /// the other node.
        /// </summary>
        /// <param name="nodeA">The first node to check.</param>
        /// <param name="nodeB">The second node to check.</param>
        /// <param name="nodeX">The third node to check.</param>
        /// <param name="nodeY">The fourth node to check.</param>
        /// <returns>true most likely intersecting. If returns true doesn't guaranty they are intersecting
        /// however if returns false it's a guaranty that they don't intsesect</returns>
        public static bool Intersect(DoubleNode nodeA, DoubleNode nodeB, DoubleNode nodeX, DoubleNode nodeY)
        {
            var a = CounterClockWise(nodeA, nodeB, nodeX);
            var b = CounterClockWise(nodeA, nodeB, nodeY);
            var c = CounterClockWise(nodeX, nodeY, nodeA);
            var d = CounterClockWise(nodeX, nodeY, nodeB);

            if (a * b < 0 && c * d < 0)
            {
                return true;
            }

            // A zero means an endpoint lies on the other segment, which counts as touching.
            if (a * b * c * d == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines if a point is inside the node-list defined.
        /// </summary>
        /// <param name="point">The node to be checked.</param>
        /// <returns>True if is inside the current node-list, false if is not. If this node-list is not a ring
        /// always return false.</returns>
        public bool IsPointInside(DoubleNode point)
        {
            if (!IsValid())
            {
                return false;
            }

            // Easy rejection
            if (point.X < _minValues.X || point.X > _maxValues.X || point.Y < _minValues.Y ||
                point.Y > _maxValues.Y)
            {
                return false;
            }

            // Padded as last node, all nodes, first node, so polygon[i-1]→polygon[i] for i =
            // 1..Count covers every edge including the closing one. For 3 nodes: n2, n0, n1, n2,
            // n0.
            var polygon = new List<DoubleNode> { _nodeList[_nodeList.Count - 1] };
            polygon.AddRange(_nodeList);
            polygon.Add(_nodeList[0]);

            var p = new DoubleNode(point);
            var q = new DoubleNode(point);

            // pointStart and pointEnd are the same point, so Intersect(pointStart, pointEnd, a, h)
            // holds when the point lies on edge h→a. Boundary points count as inside.
            var pointStart = new DoubleNode(point);
            var pointEnd = new DoubleNode(point);
            // p→q is a ray from the point towards large X, used to count edge crossings.
            q.X = double.MaxValue; // A begin of the line, non-inverted

            var turns = 0;
            var lastOffRayIndex = 0;

            for (var i = 1; i < _nodeList.Count + 1; i++)
            {
                var a = polygon[i];
                var h = polygon[i - 1];

                if (Intersect(pointStart, pointEnd, a, h))
                {
                    return true;
                }

                // h now equals a, so this asks whether vertex a lies on the ray. Vertices on the
                // ray are skipped. The span from the last off-ray vertex to a counts once when it
                // crosses the ray, or when skipped vertices sit between off-ray vertices on
                // opposite sides.
                h = polygon[i];
                if (!Intersect(a, h, p, q))
                {
                    h = polygon[lastOffRayIndex];
                    if (Intersect(a, h, p, q))
                    {
                        turns++;
                    }
                    else if (i != lastOffRayIndex + 1 && CounterClockWise(p, q, polygon[lastOffRayIndex]) * CounterClockWise(p, q, polygon[i]) < 1)
                    {
                        turns++;
                    }

                    // Index of the latest vertex not on the ray. It starts at 0, which holds the
                    // last node.
                    lastOffRayIndex = i;
                }
            }

            // Check first
            if (lastOffRayIndex != _nodeList.Count &&
                CounterClockWise(p, q, polygon[lastOffRayIndex]) * CounterClockWise(p, q, polygon[1]) == 1)
            {
                turns--;
            }

            // Even-odd rule: an odd crossing count means inside.
            return turns % 2 != 0;
        }

        /// <summary>
        /// Determines if a point is inside the node-list defined.
        /// </summary>
        /// <param name="easting">The X value for the node to be checked.</param>
        /// <param name="northing">The Y value for the node to be checked.</param>
        /// <returns>True if is inside the current node-list, false if is not. If this node-list is not a ring
        /// always return false.</returns>
        public bool IsPointInside(double easting, double northing)
        {
            return IsPointInside(new DoubleNode(easting, northing));
        }

        /// <summary>
        /// Determines if the nodel-list is valid for the IsPointInside generic call.
        /// </summary>
        /// <returns>True if the node-list contains over two nodes and is statused as ring, false how.</returns>
        public bool IsValid()
        {
            return IsRingPolygon && _nodeList.Count > 2;
        }
    }
}
