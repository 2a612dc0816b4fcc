/*
 * Pins down the null and order rules of IsNullOrEmpty, Empty and the sequence Equals.
 */
using System;
using Alrinor.Spider.BusinessCenter.Utils.Extensions;
using Xunit;

namespace Alrinor.Spider.BusinessCenter.Utils.Tests
{
    public class EnumerableExtensionsTests
    {
        [Fact]
        public void IsNullOrEmptyAndEmpty()
        {
            Assert.True(((int[])null).IsNullOrEmpty());
            Assert.True(new int[0].IsNullOrEmpty());
            Assert.False(new[] { 1 }.IsNullOrEmpty());
            Assert.True(new int[0].Empty());
            // Unlike IsNullOrEmpty, Empty does not accept null.
            Assert.Throws<ArgumentNullException>(() => ((int[])null).Empty());
        }

        [Fact]
        public void EqualsComparesInOrder()
        {
            // The int type argument is needed because two null literals give nothing to infer the
            // element type from; two nulls count as equal.
            Assert.True(EnumerableExtensions.Equals<int>(null, null));
            Assert.False(EnumerableExtensions.Equals(new[] { 1 }, null));
            Assert.False(EnumerableExtensions.Equals(new[] { 1, 2 }, new[] { 1 }));
            Assert.False(EnumerableExtensions.Equals(new[] { 1, 2 }, new[] { 2, 1 }));
            Assert.True(EnumerableExtensions.Equals(new[] { "a", "b" }, new[] { "a", "b" }));
        }
    }
}
