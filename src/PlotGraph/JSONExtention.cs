/*
 * LINQ-style helpers that walk a SimpleJSON array lazily, mapping each element through a function
 * or yielding its string value.
 */
namespace PlotGraph
{
    using System.Collections.Generic;
    using SimpleJSON;
    using System;

    public static class JSONExtention
    {
        /// <summary>
        /// The foreach casts each element to X, so an element of another type throws
        /// InvalidCastException.
        /// </summary>
        public static IEnumerable<T> Select<T, X>(this JSONNode array, Func<X, T> func) where X : JSONObject
        {
            foreach (X item in array.AsArray)
            {
                yield return func(item);
            }
        }

        public static IEnumerable<T> Select<T>(this JSONNode array, Func<JSONObject, T> func)
        {
            foreach (JSONNode item in array.AsArray)
            {
                yield return func(item.AsObject);
            }
        }

        public static IEnumerable<string> AsEnumerable(this JSONArray array)
        {
            foreach (JSONNode item in array)
            {
                yield return item.Value;
            }
        }
    }
}
