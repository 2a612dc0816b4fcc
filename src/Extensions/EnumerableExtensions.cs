/*
 * Null and emptiness checks for sequences, plus an element-by-element comparison of two sequences
 * in which order matters.
 */
using System.Collections.Generic;
using System.Linq;

namespace Alrinor.Spider.BusinessCenter.Utils.Extensions
{
    public static class EnumerableExtensions
    {
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> source)
        {
            return (source == null || !source.Any());
        }

        public static bool Empty<T>(this IEnumerable<T> source) {
            // Unlike IsNullOrEmpty, a null source is not accepted here, because LINQ's Any throws
            // on null.
            return (!source.Any());
        }

        public static bool Equals<T>(IEnumerable<T> collectionThis, IEnumerable<T> collectionOther)
        {
            if (collectionThis == null && collectionOther == null)
            {
                return true;
            }

            if (collectionThis == null || collectionOther == null)
            {
                return false;
            }

            // Each input is enumerated once into a list so that the counts and indexed access
            // below are available.
            var listFirst = collectionThis.ToList();
            var listOther = collectionOther.ToList();
            if (listFirst.Count != listOther.Count)
            {
                return false;
            }

            // Position matters: [1,2] against [2,1] differs at index 0, so the result is false.
            return !listFirst.Where((t, i) => !object.Equals(t, listOther[i])).Any();
        }
    }
}
