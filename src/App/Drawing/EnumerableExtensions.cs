/*
 * Extension methods that pick the smallest or largest element of a sequence in one pass, either by
 * a key the selector computes once per element or by a Comparison delegate, plus OrderBy and
 * ThenBy wrappers that accept a Comparison. Each scan takes the first element as the starting best
 * and walks the rest, replacing the best only on a strict comparison, so ties keep the earliest
 * element. Every min/max method throws InvalidOperationException on an empty sequence instead of
 * returning a default. Static constructors validate the license of the class and of its nested
 * comparer before their first use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace App.Drawing 
{
    [LicenseProvider(typeof(App.Licensing.TrialLicenseProvider))]
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Returns the element whose key is greatest. Because the test is strictly greater-than,
        /// ties keep the first element seen: for keys 3, 7, 7 the element with the first 7 is
        /// returned. A null source fails at GetEnumerator before the empty check is reached.
        /// </summary>
        public static TValue MaxBy<TValue, TKey>(this IEnumerable<TValue> source, Func<TValue, TKey> selector) where TKey : IComparable<TKey>
        {
            // attempt to get the first element...
            IEnumerator<TValue> enumerator = source.GetEnumerator();
            // An empty sequence has no maximum, so it is rejected here rather than returning
            // default(TValue).
            if (!enumerator.MoveNext()) throw new InvalidOperationException();

            TValue best = enumerator.Current;
            // The first element's key seeds the comparison, so every later key is compared against
            // a real key and never against a default value.
            TKey bestKey = selector(best);
            while (enumerator.MoveNext())
            {
                // obtain the comparator value...
                TKey key = selector(enumerator.Current);
                // Strictly greater, so an equal key never replaces the earlier element.
                if (key.CompareTo(bestKey) > 0)
                {
                    // save the comparator value...
                    bestKey = key;
                    // save the current element...
                    best = enumerator.Current;
                }
            }

            // no, we're done...
            return best;
        }

        /// <summary>
        /// Same scan as MaxBy, but it also returns the winning key through maxKey, so the caller
        /// need not run the selector again. For keys 2, 9, 4 it returns the second element and sets
        /// maxKey to 9.
        /// </summary>
        public static TValue MaxByWithKey<TValue, TKey>(this IEnumerable<TValue> source, out TKey maxKey, Func<TValue, TKey> selector) where TKey : IComparable<TKey>
        {
            // attempt to get the first element...
            IEnumerator<TValue> enumerator = source.GetEnumerator();
            if (!enumerator.MoveNext()) throw new InvalidOperationException();

            TValue best = enumerator.Current;
            TKey bestKey = selector(best);
            while (enumerator.MoveNext())
            {
                // obtain the comparator value...
                TKey key = selector(enumerator.Current);
                if (key.CompareTo(bestKey) > 0)
                {
                    // save the comparator value...
                    bestKey = key;
                    // save the current element...
                    best = enumerator.Current;
                }
            }

            // no, we're done...
            maxKey = bestKey;
            return best;
        }

        /// <summary>
        /// Finds the largest element with a Comparison, where a positive result means the first
        /// argument ranks higher. The current element is passed first, so for (a, b) =&gt; a - b
        /// over 5, 8, 8 the first 8 wins and later equal values are ignored.
        /// </summary>
        public static TValue Max<TValue>(this IEnumerable<TValue> source, Comparison<TValue> comparison) {
            IEnumerator<TValue> enumerator = source.GetEnumerator();
            // attempt to get the first element...
            if (!enumerator.MoveNext()) throw new InvalidOperationException();

            TValue best = enumerator.Current;
            while (enumerator.MoveNext()) {
                if (comparison(enumerator.Current, best) > 0)
                   best = enumerator.Current; // save the current element...
            }

            // no, we're done...
            return best;
        }

        /// <summary>
        /// Mirror of MaxByWithKey: keeps the element with the smallest key and reports that key
        /// through minKey. Ties keep the first element, so for keys 4, 1, 1 it returns the second
        /// element with minKey 1.
        /// </summary>
        public static TValue MinByWithKey<TValue, TKey>(this IEnumerable<TValue> source, out TKey minKey, Func<TValue, TKey> selector) where TKey : IComparable<TKey>
        {
            // attempt to get the first element...
            IEnumerator<TValue> enumerator = source.GetEnumerator();
            if (!enumerator.MoveNext()) throw new InvalidOperationException();

            TValue best = enumerator.Current;
            TKey bestKey = selector(best);
            while (enumerator.MoveNext())
            {
                // obtain the comparator value...
                TKey key = selector(enumerator.Current);
                if (key.CompareTo(bestKey) < 0)
                {
                    // save the comparator value...
                    bestKey = key;
                    // save the current element...
                    best = enumerator.Current;
                }
            }

            // no, we're done...
            minKey = bestKey;
            return best;
        }

        /// <summary>
        /// Returns the element with the smallest key and calls the selector once per element.
        /// </summary>
        public static TValue MinBy<TValue, TKey>(this IEnumerable<TValue> source, Func<TValue, TKey> selector) where TKey : IComparable<TKey>
        {
            // attempt to get the first element...
            IEnumerator<TValue> enumerator = source.GetEnumerator();
            if (!enumerator.MoveNext()) throw new InvalidOperationException();

            TValue best = enumerator.Current;
            TKey bestKey = selector(best);
            while (enumerator.MoveNext())
            {
                // obtain the comparator value...
                TKey key = selector(enumerator.Current);
                // Strictly less, so ties keep the earliest element.
                if (key.CompareTo(bestKey) < 0)
                {
                    // save the comparator value...
                    bestKey = key;
                    // save the current element...
                    best = enumerator.Current;
                }
            }

            // no, we're done...
            return best;
        }

        /// <summary>
        /// Smallest element under the comparison: a negative result for (current, best) replaces
        /// the best.
        /// </summary>
        public static TValue Min<TValue>(this IEnumerable<TValue> source, Comparison<TValue> comparison) {
            IEnumerator<TValue> enumerator = source.GetEnumerator();

            // attempt to get the first element...
            if (!enumerator.MoveNext()) throw new InvalidOperationException();
            TValue best = enumerator.Current;
            while (enumerator.MoveNext()) {
                if (comparison(enumerator.Current, best) < 0)
                    best = enumerator.Current; // save the current element...
            }

            // no, we're done...
            return best;
        }

        /// <summary>
        /// Finds both extremes in one pass and returns a two-element array. Index 0 holds the
        /// element with the smallest key and index 1 the element with the largest. For keys 5, 2,
        /// 8, 2 it returns the elements keyed 2 (the first of them) and 8.
        /// </summary>
        public static TValue[] MinMaxBy<TValue, TKey>(this IEnumerable<TValue> source, Func<TValue, TKey> selector) where TKey : IComparable<TKey> {
            // attempt to get the first element...
            IEnumerator<TValue> enumerator = source.GetEnumerator();
            if (!enumerator.MoveNext()) throw new InvalidOperationException();

            TValue[] result = new TValue[2];
            // Both slots start at the first element, so a one-element sequence returns that
            // element in both positions.
            result[0] = result[1] = enumerator.Current;

            // a value for both min and max locations, respectively...
            TKey[] keys = new TKey[2];
            keys[0] = keys[1] = selector(enumerator.Current);

            while (enumerator.MoveNext())
            {
                // obtain the comparator value...
                TKey key = selector(enumerator.Current);
                // The else branch loses nothing because the minimum never exceeds the maximum. A
                // key below the current minimum cannot also be above the current maximum, so the
                // second comparison is skipped when a new minimum is found.
                if (key.CompareTo(keys[0]) < 0)
                {
                    keys[0] = key;
                    result[0] = enumerator.Current;
                }
                else if (key.CompareTo(keys[1]) > 0)
                {
                    keys[1] = key;
                    result[1] = enumerator.Current;
                }
            }
            return result;
        }

        /// <summary>
        /// Comparison-based counterpart of MinMaxBy with the same layout: index 0 is the smallest
        /// element, index 1 the largest, and ties keep the earliest element.
        /// </summary>
        public static TValue[] MinMax<TValue>(this IEnumerable<TValue> source, Comparison<TValue> comparison) {
            IEnumerator<TValue> enumerator = source.GetEnumerator();
            if (!enumerator.MoveNext()) throw new InvalidOperationException();

            TValue[] result = new TValue[2];
            result[1] = result[0] = enumerator.Current;

            while (enumerator.MoveNext()) {
                if (comparison(enumerator.Current, result[0]) < 0)
                    result[0] = enumerator.Current;
                else if (comparison(enumerator.Current, result[1]) > 0)
                    result[1] = enumerator.Current;
            }
            return result;
        }

        /// <summary>
        /// Returns only the key range as {min, max}, without the elements. For keys 3, -1, 6 the
        /// result is {-1, 6}, and a single element gives its key in both slots.
        /// </summary>
        public static TKey[] MinMaxKeys<TValue, TKey>(this IEnumerable<TValue> source, Func<TValue, TKey> selector) where TKey : IComparable<TKey> {
            IEnumerator<TValue> enumerator = source.GetEnumerator();
            if (!enumerator.MoveNext()) throw new InvalidOperationException();

            TKey[] result = new TKey[2];
            result[0] = result[1] = selector(enumerator.Current);

            while (enumerator.MoveNext()) {
                TKey key = selector(enumerator.Current);
                if (key.CompareTo(result[0]) < 0)
                    result[0] = key;
                else if (key.CompareTo(result[1]) > 0)
                    result[1] = key;
            }
            return result;
        }

        /// <summary>
        /// OrderBy needs an IComparer, so the Comparison is wrapped in ComparisonComparer. The sort
        /// stays stable, as with any OrderBy.
        /// </summary>
        public static IOrderedEnumerable<T> OrderByComparison<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector, Comparison<TKey> comparison) {
            return source.OrderBy(keySelector, new ComparisonComparer<TKey>(comparison));
        }
        /// <summary>
        /// Secondary ordering with a Comparison. It only decides among elements whose earlier keys
        /// compare equal.
        /// </summary>
        public static IOrderedEnumerable<T> ThenByComparison<T, TKey>(this IOrderedEnumerable<T> source, Func<T, TKey> keySelector, Comparison<TKey> comparison) {
            return source.ThenBy(keySelector, new ComparisonComparer<TKey>(comparison));
        }

        /// <summary>
        /// Runs once, before the first use of any member. LicenseManager.Validate throws a
        /// LicenseException if no valid license is granted, and a failed type initializer leaves
        /// the class unusable for the rest of the process.
        /// </summary>
        static EnumerableExtensions()
        {
            LicenseManager.Validate(typeof(EnumerableExtensions));
        }

        /// <summary>
        /// Private adapter that forwards IComparer.Compare to a stored Comparison delegate, so
        /// OrderBy and ThenBy can take a lambda.
        /// </summary>
        [LicenseProvider(typeof(App.Licensing.TrialLicenseProvider))]
        private class ComparisonComparer<T> : IComparer<T>
        {
            private Comparison<T> comparison;
            internal ComparisonComparer(Comparison<T> comparison)
            {
                // The delegate is stored as given, so a null comparison only fails when Compare is
                // first called.
                this.comparison = comparison;
            }
            public int Compare(T x, T y)
            {
                return comparison(x, y);
            }

            /// <summary>
            /// Each closed ComparisonComparer&lt;T&gt; has its own static constructor, so
            /// validation runs once per T. Each run passes the open generic type to Validate.
            /// </summary>
            static ComparisonComparer()
            {
                LicenseManager.Validate(typeof(ComparisonComparer<>));
            }
        }
    }
}
