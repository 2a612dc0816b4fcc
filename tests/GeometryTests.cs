/*
 * Checks the Polygon point-in-polygon test on a concave outline, including boundary points and
 * rays that meet vertices. It also checks the turn and segment-intersection helpers and the
 * equality of the node and point types.
 */
using System.Collections.Generic;
using Alrinor.Spider.BusinessCenter.Utils.Geometry;
using Xunit;

namespace Alrinor.Spider.BusinessCenter.Utils.Tests
{
    public class GeometryTests
    {
        /// <summary>
        /// A U shape: a notch from (3,4) to (7,10) is cut out of the square (0,0)-(10,10).
        /// </summary>
        private static Polygon UShape()
        {
            var polygon = new Polygon();
            // The nodes run counterclockwise around the outline, and (0,0) is not repeated at the
            // end.
            foreach (var (x, y) in new[] { (0, 0), (10, 0), (10, 10), (7, 10), (7, 4), (3, 4), (3, 10), (0, 10) })
            {
                polygon.AddNode(x, y);
            }

            return polygon;
        }

        /// <summary>
        /// Points on an edge or a vertex count as inside. The ray rows check that passing through a
        /// vertex, or running along a horizontal edge, does not add extra crossings.
        /// </summary>
        [Theory]
        [InlineData(1, 5, true)] // inside the left arm
        [InlineData(5, 7, false)] // in the notch
        [InlineData(5, 0, true)] // on an edge
        [InlineData(7, 4, true)] // on a vertex
        [InlineData(1, 4, true)] // ray through (3,4), along the notch's floor and through (7,4)
        [InlineData(5, 10, false)] // ray through (7,10) and along the top edge
        [InlineData(5, 2, true)] // below the notch
        [InlineData(11, 5, false)] // outside the bounding box
        public void IsPointInsideFollowsTheConcaveOutline(double x, double y, bool inside)
        {
            Assert.Equal(inside, UShape().IsPointInside(x, y));
        }

        [Fact]
        public void IsPointInsideIsFalseForTwoNodesAndAfterClear()
        {
            var line = new Polygon();
            line.AddNode(0, 0);
            line.AddNode(10, 10);
            // (5,5) lies on the segment itself, yet two nodes enclose nothing, so it is outside,
            // unlike the edge points of the U shape.
            Assert.False(line.IsPointInside(5, 5));

            var cleared = UShape();
            cleared.Clear();
            cleared.AddNode(0, 0);
            cleared.AddNode(10, 0);
            cleared.AddNode(0, 10);
            Assert.False(cleared.IsPointInside(1, 1));
            // The same triangle reports (1,1) as inside only once IsRingPolygon is set.
            cleared.IsRingPolygon = true;
            Assert.True(cleared.IsPointInside(1, 1));
        }

        [Theory]
        [InlineData(0, 1, 1)] // counter clockwise turn
        [InlineData(0, -1, -1)] // clockwise turn
        [InlineData(-1, 0, -1)] // collinear, behind the first node
        [InlineData(1, 0, 0)] // collinear, within the segment
        [InlineData(3, 0, 1)] // collinear, beyond the segment
        public void CounterClockWiseTellsTheTurn(double x, double y, int expected)
        {
            // A left turn from (0,0) through (2,0) gives 1 and a right turn gives -1; for
            // collinear points the value tells where the third point lies along the line instead
            // of always being 0.
            Assert.Equal(expected, Polygon.CounterClockWise(new DoubleNode(0, 0), new DoubleNode(2, 0), new DoubleNode(x, y)));
        }

        [Fact]
        public void IntersectCountsCrossingAndTouchingSegments()
        {
            var a = new DoubleNode(0, 0);
            var b = new DoubleNode(4, 4);
            Assert.True(Polygon.Intersect(a, b, new DoubleNode(0, 4), new DoubleNode(4, 0)));
            // (2,2) lies on a-b, so a segment that only touches it with an endpoint still counts.
            Assert.True(Polygon.Intersect(a, b, new DoubleNode(2, 2), new DoubleNode(4, 0)));
            // The lines y=x and y=0 meet at (0,0), which lies before the start of (1,0)-(4,0), so
            // these segments do not intersect.
            Assert.False(Polygon.Intersect(a, b, new DoubleNode(1, 0), new DoubleNode(4, 0)));
        }

        [Fact]
        public void PointsWithTheSameCoordinatesAreEqual()
        {
            var node = new Node<double>(1, 2);
            Assert.True(node.Equals(new DoubleNode(1, 2)));
            Assert.True(node.Equals((object)new DoubleNode(1, 2)));
            // Equal nodes must also hash equally, or hashed collections would miss them.
            Assert.Equal(node.GetHashCode(), new DoubleNode(1, 2).GetHashCode());
            Assert.False(node.Equals(new DoubleNode(2, 1)));
            Assert.False(node.Equals(null));
        }

        [Fact]
        public void TwoDAndThreeDPointsAreNotEqualInEitherOrder()
        {
            var twoD = new TwoDPoint<double>(1, 2);
            var threeD = new ThreeDPoint<double>(1, 2, 0);
            Assert.False(twoD.Equals(threeD));
            Assert.False(twoD.Equals((object)threeD));
            Assert.False(threeD.Equals((object)twoD));
            // The set must not find threeD through twoD's hash code and Equals, even with z at 0.
            Assert.DoesNotContain(threeD, new HashSet<TwoDPoint<double>> { twoD });
            Assert.True(threeD.Equals(new ThreeDPoint<double>(1, 2, 0)));
        }
    }
}
